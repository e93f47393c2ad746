/*
 * Holds the final export path and the temporary path written first.
 */
namespace GALREVAN.Framework.BackgroundProcesses.ImportExport
{
    public class FilePathExportModel
    {
        public string TempPath { get; set; }
        public string FilePath { get; set; }
    }
}
