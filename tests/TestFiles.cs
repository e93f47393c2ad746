/*
 * Gives each test its own temp folder and an uploaded-file object over given bytes.
 */
using Microsoft.AspNetCore.Http;
using System.IO;

namespace GALREVAN.Framework.BackgroundProcesses.ImportExport.Tests
{
    public static class TestFiles
    {
        public static string NewFolder()
        {
            // Each call makes a new, uniquely named folder under the temp path; it is not deleted
            // afterwards.
            return Directory.CreateTempSubdirectory().FullName;
        }

        public static FormFile Upload(byte[] content, string fileName)
        {
            return new FormFile(new MemoryStream(content), 0, content.Length, "file", fileName);
        }
    }
}
