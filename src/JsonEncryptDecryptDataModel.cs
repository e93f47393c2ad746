/*
 * Wraps the exported payload string, which is plain or encrypted JSON.
 */
namespace GALREVAN.Framework.BackgroundProcesses.ImportExport
{
    public class JsonEncryptDecryptDataModel
    {
        public string Data { get; set; }
    }
}
