/*
 * Pairs a file stream with a Syncfusion Word document, used in the same order as the Excel
 * handler. Construct it, call DefaultConfigureWord to load the file as Docx, work on GetDocument,
 * then save and dispose. GetPathByFile picks the on-disk path for an uploaded file inside the
 * ExportFile folder.
 */
using Microsoft.AspNetCore.Http;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using System;
using System.Collections.Generic;
using System.IO;

namespace GALREVAN.Framework.BackgroundProcesses.ImportExport
{
    public class WordFileHandler : IDisposable
    {
        private WordDocument? WordDocument { get; set; }
        private FileStream? FileStream { get; set; }

        /// <summary>
        /// Creates or overwrites the file at path and copies the upload into it; on failure the
        /// stream and the blank document are disposed before rethrowing.
        /// </summary>
        public WordFileHandler(string path, IFormFile source)
        {
            FileStream = new FileStream(path, FileMode.Create);
            try
            {
                WordDocument = new WordDocument();
                source.CopyTo(FileStream);
            }
            catch
            {
                Dispose();
                throw;
            }
        }
        public WordFileHandler(string fileVirtualPath, FileMode fileMode)
        {
            FileStream = new FileStream(fileVirtualPath, fileMode);
            WordDocument = new WordDocument();
        }
        public MemoryStream SaveMemoryStream()
        {
            var memoryStream = new MemoryStream();
            WordDocument!.Save(memoryStream, FormatType.Docx);
            memoryStream.Position = 0;
            return memoryStream;
        }
        public void SaveFileStream()
        {
            // Truncating also rewinds, so the document replaces what the file held.
            FileStream!.SetLength(0);
            WordDocument!.Save(FileStream, FormatType.Docx);
        }
        public void DefaultConfigureWord()
        {
            FileStream!.Position = 0;
            // The blank document made by the constructor is disposed before the file's content
            // replaces it.
            WordDocument?.Dispose();
            WordDocument = new WordDocument(FileStream, FormatType.Docx);
        }
        // Lấy ra document từ khi đã tạo hoặc mở document
        public WordDocument GetDocument()
        {
            if (WordDocument == null)
            {
                throw new InvalidOperationException("");
            }
            return WordDocument;
        }

        public void Dispose()
        {
            WordDocument?.Dispose();
            FileStream?.Dispose();
        }

        public static string GetPathByFile(IFormFile source)
        {
            var folderDestination = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExportFile");
            if (!Directory.Exists(folderDestination))
            {
                Directory.CreateDirectory(folderDestination);
            }
            if (source == null || source.Length <= 0)
            {
                throw new FileLoadException("File Upload Error");
            }
            // Only the name part of the upload is kept, and the resolved path must start with the
            // folder plus a separator. A name like .. resolves to the parent folder and is
            // rejected with FileLoadException, as is a null or empty upload.
            var fileName = Path.GetFileName(source.FileName);
            var folderFullPath = Path.GetFullPath(folderDestination);
            var filePath = Path.GetFullPath(Path.Combine(folderFullPath, fileName ?? string.Empty));
            // Appending the separator stops a sibling folder whose name begins with ExportFile
            // from passing the prefix check.
            var folderPrefix = folderFullPath.EndsWith(Path.DirectorySeparatorChar) ? folderFullPath : folderFullPath + Path.DirectorySeparatorChar;
            if (string.IsNullOrEmpty(fileName) || !filePath.StartsWith(folderPrefix, StringComparison.Ordinal))
            {
                throw new FileLoadException("File Upload Error");
            }
            return filePath;
        }
    }
}
