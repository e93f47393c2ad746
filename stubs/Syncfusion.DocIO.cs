// Stand-in for Syncfusion DocIO, which no registry here serves: the file formats that src/ names.
namespace Syncfusion.DocIO
{
    public enum FormatType
    {
        Docx
    }
}
