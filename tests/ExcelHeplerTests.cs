/*
 * Tests ExcelHepler's row helpers, each on normal, missing and bad input. They also test the
 * template copy, which must leave the file free, and the rule that setting an A1 comment replaces
 * the old one. Workbooks come from ExcelFileHandlerTests.CreateWorkbook in fresh temp folders.
 */
using ClosedXML.Excel;
using GALREVAN.Framework.Entities.Metadata;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace GALREVAN.Framework.BackgroundProcesses.ImportExport.Tests
{
    public class ExcelHeplerTests
    {
        [Fact]
        public void RowHelpers()
        {
            // 1, 0 and 2 map to three fixed labels; 3 and null both give an empty string.
            Assert.Equal(["Nam", "Nữ", "Khác", "", ""], new int?[] { 1, 0, 2, 3, null }.Select(ExcelHepler.GetGender));

            var values = new List<MetadataValue> { new() { FieldName = "Status", FieldValues = "1", FieldValueTexts = "Active" } };
            Assert.Equal(("Active", "1"), (values.GetFieldValueTexts("Status"), values.GetFieldValue("Status")));
            // An unknown field name and a null list both give an empty string, not an exception.
            Assert.Equal(("", ""), (values.GetFieldValueTexts("Other"), ((List<MetadataValue>)null).GetFieldValue("Status")));

            // The date is parsed day first and formatted back the same way. Text that is not a
            // date gives null, and FormatDate turns a null from an empty string into "".
            Assert.Equal("25/12/2024", ExcelHepler.ConvertStringToDate("25/12/2024").FormatDate());
            Assert.Null(ExcelHepler.ConvertStringToDate("not a date"));
            Assert.Equal("", ExcelHepler.ConvertStringToDate("").FormatDate());

            var id = Guid.NewGuid();
            var data = new Dictionary<string, object> { ["id"] = id.ToString(), ["bad"] = "x", ["none"] = null };
            // A null value and a missing key both read as an empty string.
            Assert.Equal((id.ToString(), "", ""), (data.TryGetValue("id"), data.TryGetValue("none"), data.TryGetValue("missing")));
            // Text that is not a Guid and a missing key both give Guid.Empty.
            Assert.Equal((id, Guid.Empty, Guid.Empty), (data.TryConvertToGuid("id"), data.TryConvertToGuid("bad"), data.TryConvertToGuid("missing")));

            // Null and empty entries are skipped, and the rest are joined with " | ".
            Assert.Equal("a | b", ExcelHepler.AppendString(["", "a", null, "b"]));
            // The extension check ignores case.
            Assert.Equal((true, false), (ExcelHepler.IsImageFile("a.PNG"), ExcelHepler.IsImageFile("a.pdf")));
            // The suffix is digits followed by eight lowercase hex characters.
            Assert.Matches("^[0-9]+[0-9a-f]{8}$", ExcelHepler.CreateSuffixFileName());

            var status = ExcelHepler.BuildMetadataStatus("Done");
            // BuildMetadataStatus names the field CardStatus, keeps the given value and gives a
            // new non-empty Id.
            Assert.Equal(("CardStatus", "Done"), (status.FieldName, status.FieldValues));
            Assert.NotEqual(Guid.Empty, status.Id);
        }

        [Fact]
        public async Task TemplateIsCopiedAndTheFileFreed()
        {
            var folder = TestFiles.NewFolder();
            var path = ExcelFileHandlerTests.CreateWorkbook(folder, "template.xlsx", "title");
            using var stream = await ExcelHepler.GetFileTemplate(folder, "template.xlsx");

            // The copy must be rewound to 0 so it can be read without seeking.
            Assert.Equal(0, stream.Position);
            // Opening the file with FileShare.None, then deleting it, only succeeds if
            // GetFileTemplate kept no handle on it.
            using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
            }
            File.Delete(path);
            using var workbook = new XLWorkbook(stream);
            Assert.Equal("title", workbook.Worksheet(1).Cell("A1").GetString());
        }

        [Fact]
        public void CommentReplacesTheOldOne()
        {
            var folder = TestFiles.NewFolder();
            var path = ExcelFileHandlerTests.CreateWorkbook(folder, "comment.xlsx", "hello", "old");
            using (var handler = new ExcelFileHandler(path, FileMode.Open))
            {
                handler.DefaultConfigureExcel();
                handler.GetWorksheet(0).Range["A1"].AddCommentIfNotNull().Text = "new";
                handler.SaveFileStream();
            }
            using var workbook = new XLWorkbook(path);
            Assert.Equal("new", workbook.Worksheet(1).Cell("A1").GetComment().Text);
            // The workbook starts with the comment "old" on A1; after the edit A1 must hold "new"
            // and be the only commented cell.
            Assert.Single(workbook.Worksheet(1).CellsUsed(cell => cell.HasComment));
        }
    }
}
