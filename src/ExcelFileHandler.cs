/*
 * Wraps a Syncfusion Excel engine, a file stream and the workbook loaded from it. One constructor
 * writes an uploaded file to disk, and the other opens an existing file. Either way,
 * DefaultConfigureExcel must run before the workbook, worksheets or style helpers are used.
 * Results are written back with SaveFileStream or copied out with SaveMemoryStream, and Dispose
 * closes the workbook, the engine and the stream in that order.
 */
using Microsoft.AspNetCore.Http;
using Syncfusion.Drawing;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace GALREVAN.Framework.BackgroundProcesses.ImportExport
{
    public class ExcelFileHandler : IDisposable
    {
        private ExcelEngine? ExcelEngine { get; set; }
        private FileStream? FileStream { get; set; }
        private IWorkbook? Workbook { get; set; }

        /// <summary>
        /// FileMode.Create overwrites any file at path, and the stream is left at the end of the
        /// copied bytes. If creating the engine or copying fails, the stream is disposed before the
        /// exception is rethrown.
        /// </summary>
        public ExcelFileHandler(string path,  IFormFile source)
        {
            FileStream = new FileStream(path, FileMode.Create);
            try
            {
                ExcelEngine = new ExcelEngine();
                source.CopyTo(FileStream);
            }
            catch
            {
                Dispose();
                throw;
            }
        }
        /// <summary>
        /// Access defaults to ReadWrite; pass FileAccess.Read when the file is only a template to
        /// copy from.
        /// </summary>
        public ExcelFileHandler(string fileVirtualPath, FileMode fileMode, FileAccess fileAccess = FileAccess.ReadWrite)
        {
            FileStream = new FileStream(fileVirtualPath, fileMode, fileAccess);
            ExcelEngine = new ExcelEngine();
        }
        public MemoryStream SaveMemoryStream()
        {
            var memoryStream = new MemoryStream();
            // The caller owns the returned stream, which is rewound so reading starts at the first
            // byte.
            Workbook!.SaveAs(memoryStream);
            memoryStream.Position = 0;
            return memoryStream;
        }
        public void SaveFileStream()
        {
            // Truncating also rewinds, so the workbook replaces what the file held.
            FileStream!.SetLength(0);
            Workbook.SaveAs(FileStream);
        }
        public void DefaultConfigureExcel()
        {
            // Rewinding is needed because the upload constructor leaves the stream at its end.
            FileStream!.Position = 0;
            IApplication application = ExcelEngine!.Excel;
            application.DefaultVersion = ExcelVersion.Xlsx;
            Workbook = application.Workbooks.Open(FileStream);
        }
        // Lấy ra workbook từ khi đã tạo hoặc mở workbook
        public IWorkbook GetWorkbook()
        {
            if (Workbook == null)
            {
                throw new InvalidOperationException("");
            }
            return Workbook;
        }
        // Lấy sheet từ file theo vị trí index
        public IWorksheet GetWorksheet(int index)
        {
            if (Workbook == null)
            {
                throw new InvalidOperationException("");
            }
            return Workbook.Worksheets[index];
        }

        /// <summary>
        /// The null checks let this run after a constructor has failed partway.
        /// </summary>
        public void Dispose()
        {
            Workbook?.Close();
            ExcelEngine?.Dispose();
            FileStream?.Dispose();
        }

        /// <summary>
        /// Each style helper registers a named style in the workbook's style collection, so the
        /// workbook must already be open.
        /// </summary>
        public IStyle CreateStyleTableRowCenter()
        {
            IStyle style = Workbook.Styles.Add("TableRowCenter");
            StyleBase(style);
            style.VerticalAlignment = ExcelVAlign.VAlignCenter;
            style.HorizontalAlignment = ExcelHAlign.HAlignCenter;
            return style;
        }

        public IStyle StyleHeader()
        {
            IStyle style = Workbook.Styles.Add("HeaderRowCenter");
            StyleBase(style);
            style.Font.Bold = true;
            style.VerticalAlignment = ExcelVAlign.VAlignCenter;
            style.HorizontalAlignment = ExcelHAlign.HAlignCenter;
            style.Color = Syncfusion.Drawing.Color.FromArgb(0, 255, 255, 0);
            return style;
        }

        public IStyle CreateStyleTableRowLeft()
        {
            IStyle style = Workbook.Styles.Add("TableRowLeft");
            StyleBase(style);
            style.VerticalAlignment = ExcelVAlign.VAlignCenter;
            style.HorizontalAlignment = ExcelHAlign.HAlignLeft;
            return style;
        }

        public IStyle CreateStyleTableRowRight()
        {
            IStyle style = Workbook.Styles.Add("TableRowRight");
            StyleBase(style);
            style.VerticalAlignment = ExcelVAlign.VAlignCenter;
            style.HorizontalAlignment = ExcelHAlign.HAlignRight;
            return style;
        }
        /// <summary>
        /// Shared base for every style helper: thin borders on all four edges, Times New Roman at
        /// size 12, and wrapped text.
        /// </summary>
        private static void StyleBase(IStyle style)
        {
            style.Borders[ExcelBordersIndex.EdgeLeft].LineStyle = ExcelLineStyle.Thin;
            style.Borders[ExcelBordersIndex.EdgeRight].LineStyle = ExcelLineStyle.Thin;
            style.Borders[ExcelBordersIndex.EdgeTop].LineStyle = ExcelLineStyle.Thin;
            style.Borders[ExcelBordersIndex.EdgeBottom].LineStyle = ExcelLineStyle.Thin;
            style.Font.FontName = "Times New Roman";
            style.Font.Size = 12;
            style.WrapText = true;
        }
    }
}
