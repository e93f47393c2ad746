// Stand-in for Syncfusion DocIO's document model, which no registry here serves: the members that
// src/ calls, handing the .docx work on to the Open XML SDK.
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.IO;
using System.Linq;

namespace Syncfusion.DocIO.DLS
{
    /// <summary>
    /// Holds the document in memory; Save writes it at the stream's position, as it finds the stream.
    /// </summary>
    public class WordDocument : IDisposable
    {
        private readonly MemoryStream _content = new();
        private readonly WordprocessingDocument _document;

        public WordDocument()
        {
            _document = WordprocessingDocument.Create(_content, DocumentFormat.OpenXml.WordprocessingDocumentType.Document);
            _document.AddMainDocumentPart().Document = new Document(new Body());
        }

        public WordDocument(Stream stream, FormatType formatType)
        {
            stream.CopyTo(_content);
            _document = WordprocessingDocument.Open(_content, true);
        }

        public void Save(Stream stream, FormatType formatType)
        {
            var content = new MemoryStream();
            _document.Clone(content).Dispose();
            content.WriteTo(stream);
        }

        /// <summary>
        /// The text of each paragraph, one line each.
        /// </summary>
        public string GetText()
        {
            return string.Join(Environment.NewLine, _document.MainDocumentPart!.Document!.Body!.Descendants<Paragraph>().Select(paragraph => paragraph.InnerText));
        }

        public void Dispose()
        {
            _document.Dispose();
            _content.Dispose();
        }
    }
}
