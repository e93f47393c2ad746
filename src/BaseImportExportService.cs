/*
 * Pages through a caller-supplied query to collect every record, writes them as one JSON file, and
 * reads such a file back into typed data. Export fetches all pages into memory, clears the target
 * and temp paths, then serializes the list into a wrapper. The wrapper's single Data string holds
 * plain JSON or, when the ImportExportSetting:EncodeData setting is true, text encrypted with the
 * token provider key. Import reverses that path under the same setting, so exporting and importing
 * must use the same value and key. LogExportProgress is an empty hook that derived classes can
 * override.
 */
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Common.Configs;
using GALREVAN.Framework.Constants;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace GALREVAN.Framework.BackgroundProcesses.ImportExport
{
    public class BaseImportExportService
    {
        private readonly TokenProviderSettings _tokenProviderSettings;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Export and import both read this key. Encoding is on only when the value is non-empty
        /// and Convert.ToBoolean gives true, and a value it can't parse throws FormatException.
        /// </summary>
        private readonly string _encodeImportExportSettingName = "ImportExportSetting:EncodeData";
        public BaseImportExportService(TokenProviderSettings tokenProviderSettings, IConfiguration configuration)
        {
            _tokenProviderSettings = tokenProviderSettings;
            _configuration = configuration;
        }
        /// <summary>
        /// Returns the final path and a temp_-prefixed sibling in the same folder, creating the
        /// folder if needed and deleting both files first, because the export later moves the temp
        /// file onto the final name and File.Move fails when the destination exists.
        /// </summary>
        protected virtual FilePathExportModel PrepareFileExport(string rootPath, string filename)
        {
            var fileNameTemp = $"temp_{filename}";
            var tempPath = Path.Combine(rootPath, fileNameTemp);

            var filePath = Path.Combine(rootPath, filename);

            if (!Directory.Exists(rootPath))
            {
                Directory.CreateDirectory(rootPath);
            }
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            if (File.Exists(tempPath))
            {
                File.Delete(tempPath);
            }

            return new FilePathExportModel
            {
                FilePath = filePath,
                TempPath = tempPath
            };
        }

        /// <summary>
        /// Page size is forced to 100, and the first call both fills the list and reports
        /// TotalPages; pages 2 through TotalPages follow. With TotalPages 3 the action runs for
        /// pages 1, 2 and 3; with 0 or 1 the loop never runs. The caller's queryModel is changed
        /// and left on the last page, and old files are removed only after every page has been
        /// fetched.
        /// </summary>
        protected virtual async Task HandleExportJsonFile<T, Q>(Guid applicationId, string rootPath, string filename, Q queryModel, Func<Guid, Q, Task<Pagination<T>>> action) where Q : PaginationRequest
        {
            int currentPage = 1;
            queryModel.PageSize = 100;
            queryModel.CurrentPage = currentPage;
            var pagedData = await action(applicationId, queryModel);
            int totalPages = pagedData.TotalPages;
            List<T> exportItems = pagedData.Content.ToList();
            LogExportProgress<T>(currentPage);
            currentPage = 2;
            while (currentPage <= totalPages)
            {
                queryModel.CurrentPage = currentPage;
                LogExportProgress<T>(currentPage);
                pagedData = await action(applicationId, queryModel);
                exportItems.AddRange(pagedData.Content);
                currentPage++;
            }

            var filePathExport = PrepareFileExport(rootPath, filename);
            await HandleExportDataToJsonFileAsync(exportItems, filePathExport);
        }
        protected virtual async Task HandleExportDataToJsonFileAsync<T>(T data, FilePathExportModel filePathExport)
        {
            JsonEncryptDecryptDataModel exportData = new();
            // The payload is serialized to a string first, so the file holds JSON whose data
            // property is itself a JSON or encrypted string.
            if (!string.IsNullOrEmpty(_configuration[_encodeImportExportSettingName]) && Convert.ToBoolean(_configuration[_encodeImportExportSettingName]))
            {
                exportData.Data = Encrypt.EncryptText(JsonConvert.SerializeObject(data), _tokenProviderSettings.Key);
            }
            else
            {
                exportData.Data = JsonConvert.SerializeObject(data);
            }
            // prepare content string
            var content = JsonConvert.SerializeObject(exportData, Formatting.Indented, new JsonSerializerSettings
            {
                ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
            });
            // write content to file
            await File.WriteAllTextAsync(filePathExport.TempPath, content);
            // Writing to the temp path and then moving means the final name only appears once the
            // content is fully written.
            File.Move(filePathExport.TempPath, filePathExport.FilePath);
        }

        /// <summary>
        /// Every failure leaves as ArgumentException: a missing file as FileNotFound, a
        /// FormatException such as from Convert.ToBoolean as FileNotCorrectFormat, and anything
        /// else, including the empty-file exception thrown inside, with its original message.
        /// </summary>
        protected virtual async Task<T?> HandleImportJsonFile<T>(Guid applicationId, string filePath, bool isSaveData = false, Func<Guid, T, RequestUser, Task<T>> action = null)
        {
            try
            {
                using (StreamReader reader = new(filePath))
                {
                    var json = reader.ReadToEnd();
                    if (string.IsNullOrEmpty(json))
                    {
                        throw new Exception("FileContentIsEmpty");
                    }
                    var importData = JsonConvert.DeserializeObject<JsonEncryptDecryptDataModel>(json);
                    T importItems = default(T);
                    if (!string.IsNullOrEmpty(_configuration[_encodeImportExportSettingName]) && Convert.ToBoolean(_configuration[_encodeImportExportSettingName]))
                    {
                        importItems = JsonConvert.DeserializeObject<T>(Encrypt.DecryptText(importData.Data, _tokenProviderSettings.Key));
                    }
                    else
                    {
                        importItems = JsonConvert.DeserializeObject<T>(importData.Data);
                    }
                    if (importItems == null)
                    {
                        return default(T);
                    }

                    // When saving, action receives the parsed items with an internal system user,
                    // and its result is returned in place of the parsed items, so action has to be
                    // supplied in that case.
                    if (isSaveData)
                    {
                        var requestUser = new RequestUser
                        {
                            ApplicationId = applicationId,
                            UserId = Constants.Constants.UserConstants.InternalSystemUserId,
                            UserName = "InternalSystem",
                            IsSuperUser = false
                        };
                        return await action(applicationId, importItems, requestUser);
                    }
                    return importItems;
                }
            }
            catch (FileNotFoundException)
            {
                throw new ArgumentException("FileNotFound");
            }
            catch (FormatException)
            {
                throw new ArgumentException("FileNotCorrectFormat");
            }
            catch (Exception exc)
            {
                throw new ArgumentException(exc.Message);
            }
        }

        /// <summary>
        /// Called once per page during export; it does nothing here.
        /// </summary>
        protected virtual void LogExportProgress<T>(int currentPage)
        {
        }
    }
}
