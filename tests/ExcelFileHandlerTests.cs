/*
 * Tests ExcelFileHandler on small .xlsx files built with ClosedXML. Each workbook is opened either
 * from an uploaded file or from a path with FileMode. The tests check that nothing is usable
 * before DefaultConfigureExcel, that a comment set on A1 survives saving to memory and to file,
 * and the fonts, borders, alignment and colour of the styles the handler creates.
 */
using ClosedXML.Excel;
using Syncfusion.XlsIO;
using System;
using System.IO;
using Xunit;

namespace GALREVAN.Framework.BackgroundProcesses.ImportExport.Tests
{
    public class ExcelFileHandlerTests
    {
        /// <summary>
        /// Writes a one-sheet workbook with text in A1 and, when comment is given, a comment on A1.
        /// It returns the path; ExcelHeplerTests reuses it.
        /// </summary>
        public static string CreateWorkbook(string folder, string fileName, string text, string? comment = null)
        {
            var path = Path.Combine(folder, fileName);
            using var workbook = new XLWorkbook();
            var cell = workbook.AddWorksheet("Sheet1").Cell("A1").SetValue(text);
            if (comment != null)
            {
                cell.CreateComment().AddText(comment);
            }
            workbook.SaveAs(path);
            return path;
        }

        /// <summary>
        /// Returns the text of the comment on A1 of the first sheet in a saved workbook.
        /// </summary>
        private static string CommentOfA1(Stream stream)
        {
            using var workbook = new XLWorkbook(stream);
            return workbook.Worksheet(1).Cell("A1").GetComment().Text;
        }

        [Fact]
        public void UploadOpensAndSavesTheChangedWorkbook()
        {
            var folder = TestFiles.NewFolder();
            var source = File.ReadAllBytes(CreateWorkbook(folder, "source.xlsx", "hello"));
            var path = Path.Combine(folder, "upload.xlsx");
            using (var handler = new ExcelFileHandler(path, TestFiles.Upload(source, "source.xlsx")))
            {
                // Until DefaultConfigureExcel runs, both the workbook and the worksheet getters
                // throw InvalidOperationException.
                Assert.Throws<InvalidOperationException>(() => handler.GetWorkbook());
                Assert.Throws<InvalidOperationException>(() => handler.GetWorksheet(0));
                handler.DefaultConfigureExcel();
                var cell = handler.GetWorksheet(0).Range["A1"];
                Assert.Equal("hello", cell.Text);
                // A1 starts without a comment here, so this covers the create path of
                // AddCommentIfNotNull.
                cell.AddCommentIfNotNull().Text = "checked";

                using var memory = handler.SaveMemoryStream();
                Assert.Equal("checked", CommentOfA1(memory));
                // Writes to the path given to the constructor, not to the upload; the file is read
                // back only once the handler is disposed.
                handler.SaveFileStream();
            }
            using var saved = File.OpenRead(path);
            Assert.Equal("checked", CommentOfA1(saved));
        }

        [Fact]
        public void StylesHaveThinBordersTimesNewRomanAndTheirAlignment()
        {
            var folder = TestFiles.NewFolder();
            // This constructor opens an existing file by path and FileMode instead of an upload.
            using var handler = new ExcelFileHandler(CreateWorkbook(folder, "styles.xlsx", "hello"), FileMode.Open);
            handler.DefaultConfigureExcel();
            var header = handler.StyleHeader();
            var styles = new[]
            {
                (handler.CreateStyleTableRowCenter(), ExcelHAlign.HAlignCenter),
                (handler.CreateStyleTableRowLeft(), ExcelHAlign.HAlignLeft),
                (handler.CreateStyleTableRowRight(), ExcelHAlign.HAlignRight),
                (header, ExcelHAlign.HAlignCenter)
            };
            foreach (var (style, alignment) in styles)
            {
                // All four edges of every style must have thin borders.
                Assert.All(Enum.GetValues<ExcelBordersIndex>(), edge => Assert.Equal(ExcelLineStyle.Thin, style.Borders[edge].LineStyle));
                Assert.Equal(("Times New Roman", 12.0, true), (style.Font.FontName, style.Font.Size, style.WrapText));
                Assert.Equal((ExcelVAlign.VAlignCenter, alignment), (style.VerticalAlignment, style.HorizontalAlignment));
                // Only the header style is bold.
                Assert.Equal(style == header, style.Font.Bold);
            }
            // Colour is checked on the header only.
            Assert.Equal((255, 255, 0), (header.Color.R, header.Color.G, header.Color.B));
        }
    }
}
