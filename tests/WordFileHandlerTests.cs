/*
 * Tests WordFileHandler on a one-paragraph .docx built with the Open XML SDK and passed in as an
 * upload. The document text must survive configuring, saving to memory and saving to the handler's
 * path. The tests also check how GetPathByFile builds a save path from an upload's file name, and
 * which uploads it rejects.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.IO;
using Xunit;

namespace GALREVAN.Framework.BackgroundProcesses.ImportExport.Tests
{
    public class WordFileHandlerTests
    {
        private static string TextOf(Stream stream)
        {
            using var document = WordprocessingDocument.Open(stream, false);
            return document.MainDocumentPart!.Document!.Body!.InnerText;
        }

        [Fact]
        public void UploadOpensAndSaves()
        {
            // Disposing the WordprocessingDocument at the end of the block writes the package into
            // source, so ToArray holds a complete file.
            var source = new MemoryStream();
            using (var document = WordprocessingDocument.Create(source, WordprocessingDocumentType.Document))
            {
                document.AddMainDocumentPart().Document = new Document(new Body(new Paragraph(new Run(new Text("Hello Word")))));
            }
            var path = Path.Combine(TestFiles.NewFolder(), "upload.docx");
            long length;
            // The upload's name differs from the path, so the saved file can only come from the
            // path argument.
            using (var handler = new WordFileHandler(path, TestFiles.Upload(source.ToArray(), "letter.docx")))
            {
                handler.DefaultConfigureWord();
                Assert.Equal("Hello Word", handler.GetDocument().GetText());
                using var memory = handler.SaveMemoryStream();
                Assert.Equal("Hello Word", TextOf(memory));
                length = memory.Length;
                handler.SaveFileStream();
            }
            using var saved = File.OpenRead(path);
            // The file on disk must be the same size as the in-memory save.
            Assert.Equal(length, saved.Length);
            Assert.Equal("Hello Word", TextOf(saved));
        }

        [Fact]
        public void UploadPathKeepsOnlyTheFileName()
        {
            var expected = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExportFile", "c.docx");
            // Only the file name is kept; "a/b/" is dropped and the file goes under
            // BaseDirectory/ExportFile.
            Assert.Equal(expected, WordFileHandler.GetPathByFile(TestFiles.Upload([1], "a/b/c.docx")));
            Assert.Throws<FileLoadException>(() => WordFileHandler.GetPathByFile(TestFiles.Upload([], "c.docx")));
            Assert.Throws<FileLoadException>(() => WordFileHandler.GetPathByFile(null));
            // An empty upload, a null upload and a name of ".." each throw FileLoadException.
            Assert.Throws<FileLoadException>(() => WordFileHandler.GetPathByFile(TestFiles.Upload([1], "..")));
        }
    }
}
