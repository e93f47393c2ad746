// Stand-in for Syncfusion XlsIO, which no registry here serves: the members that src/ calls,
// handing the .xlsx work on to ClosedXML.
using ClosedXML.Excel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Syncfusion.XlsIO
{
    public enum ExcelVersion
    {
        Xlsx
    }

    public enum ExcelBordersIndex
    {
        EdgeLeft,
        EdgeRight,
        EdgeTop,
        EdgeBottom
    }

    public enum ExcelLineStyle
    {
        None,
        Thin
    }

    public enum ExcelVAlign
    {
        VAlignBottom,
        VAlignCenter
    }

    public enum ExcelHAlign
    {
        HAlignGeneral,
        HAlignLeft,
        HAlignCenter,
        HAlignRight
    }

    public class ExcelEngine : IDisposable
    {
        private readonly Application _application = new();

        public IApplication Excel => _application;

        public void Dispose()
        {
            _application.Workbooks.Close();
        }
    }

    public interface IApplication
    {
        ExcelVersion DefaultVersion { get; set; }
        Workbooks Workbooks { get; }
    }

    internal class Application : IApplication
    {
        /// <summary>
        /// Only stored in this stub and never read, whereas XlsIO uses DefaultVersion as the format
        /// of workbooks it creates.
        /// </summary>
        public ExcelVersion DefaultVersion { get; set; }
        public Workbooks Workbooks { get; } = new();
    }

    public class Workbooks
    {
        private readonly List<IWorkbook> _opened = new();

        /// <summary>
        /// Reads the whole stream into memory; SaveAs writes at the stream's position, as it finds the stream.
        /// </summary>
        public IWorkbook Open(Stream stream)
        {
            var content = new MemoryStream();
            stream.CopyTo(content);
            var workbook = new Workbook(new XLWorkbook(content));
            _opened.Add(workbook);
            return workbook;
        }

        internal void Close()
        {
            _opened.ForEach(workbook => workbook.Close());
        }
    }

    public interface IWorkbook
    {
        IReadOnlyList<IWorksheet> Worksheets { get; }
        Styles Styles { get; }
        void SaveAs(Stream stream);
        void Close();
    }

    internal class Workbook : IWorkbook
    {
        private readonly XLWorkbook _book;

        public Workbook(XLWorkbook book)
        {
            _book = book;
        }

        public IReadOnlyList<IWorksheet> Worksheets => _book.Worksheets.Select(sheet => new Worksheet(sheet)).ToList();
        public Styles Styles { get; } = new();

        /// <summary>
        /// Replaces what the stream held with the whole workbook.
        /// </summary>
        public void SaveAs(Stream stream)
        {
            var content = new MemoryStream();
            _book.SaveAs(content);
            content.WriteTo(stream);
        }

        public void Close()
        {
            _book.Dispose();
        }
    }

    /// <summary>
    /// Named styles of a workbook; a name may be added once.
    /// </summary>
    public class Styles
    {
        private readonly Dictionary<string, IStyle> _styles = new();

        public IStyle Add(string name)
        {
            // The style lives only in this dictionary and never reaches the ClosedXML workbook, so
            // SaveAs writes no trace of it. In XlsIO, a style added to Styles belongs to the
            // workbook and is saved with it.
            var style = new Style();
            _styles.Add(name, style);
            return style;
        }
    }

    public interface IStyle
    {
        Dictionary<ExcelBordersIndex, Border> Borders { get; }
        Font Font { get; }
        ExcelVAlign VerticalAlignment { get; set; }
        ExcelHAlign HorizontalAlignment { get; set; }
        System.Drawing.Color Color { get; set; }
        bool WrapText { get; set; }
    }

    internal class Style : IStyle
    {
        public Dictionary<ExcelBordersIndex, Border> Borders { get; } = Enum.GetValues<ExcelBordersIndex>().ToDictionary(index => index, index => new Border());
        public Font Font { get; } = new();
        public ExcelVAlign VerticalAlignment { get; set; }
        public ExcelHAlign HorizontalAlignment { get; set; }
        public System.Drawing.Color Color { get; set; }
        public bool WrapText { get; set; }
    }

    public class Border
    {
        public ExcelLineStyle LineStyle { get; set; }
    }

    public class Font
    {
        public string? FontName { get; set; }
        public double Size { get; set; }
        public bool Bold { get; set; }
    }

    public interface IWorksheet
    {
        IRange Range { get; }
    }

    internal class Worksheet : IWorksheet
    {
        private readonly IXLWorksheet _sheet;

        public Worksheet(IXLWorksheet sheet)
        {
            _sheet = sheet;
        }

        public IRange Range => new Range(_sheet.AsRange());
    }

    public interface IRange
    {
        IRange this[string address] { get; }
        string Text { get; }
        CommentShape? Comment { get; }
        CommentShape AddComment();
    }

    /// <summary>
    /// Text and comment are those of the range's first cell.
    /// </summary>
    internal class Range : IRange
    {
        private readonly IXLRange _range;

        public Range(IXLRange range)
        {
            _range = range;
        }

        public IRange this[string address] => new Range(_range.Worksheet.Range(address));
        public string Text => _range.FirstCell().GetFormattedString();
        public CommentShape? Comment => _range.FirstCell().HasComment ? new CommentShape(_range.FirstCell()) : null;

        public CommentShape AddComment()
        {
            _range.FirstCell().CreateComment();
            return new CommentShape(_range.FirstCell());
        }
    }

    public class CommentShape
    {
        private readonly IXLCell _cell;

        internal CommentShape(IXLCell cell)
        {
            _cell = cell;
        }

        public IRichTextString RichText => new RichTextString(_cell.GetComment());

        public void Remove()
        {
            _cell.Clear(XLClearOptions.Comments);
        }
    }

    public interface IRichTextString
    {
        string Text { get; set; }
    }

    internal class RichTextString : IRichTextString
    {
        private readonly IXLComment _comment;

        public RichTextString(IXLComment comment)
        {
            _comment = comment;
        }

        public string Text
        {
            get => _comment.Text;
            set => _comment.ClearText().AddText(value);
        }
    }
}
