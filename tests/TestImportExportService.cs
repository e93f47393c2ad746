/*
 * Test double for BaseImportExportService. It uses a fixed token key and an in-memory
 * configuration holding only ImportExportSetting:EncodeData. Export passes a new Guid and an empty
 * PaginationRequest to the base. Import passes its arguments on unchanged.
 */
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common.Configs;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.Framework.BackgroundProcesses.ImportExport.Tests
{
    /// <summary>
    /// Plays the job that calls the protected methods, with EncodeData set to the given value.
    /// </summary>
    public class TestImportExportService : BaseImportExportService
    {
        /// <summary>
        /// Public so the tests can decrypt the exported data with the same key.
        /// </summary>
        public const string Key = "test-key";

        /// <summary>
        /// A null encodeData leaves the setting without a value, which the tests treat as plain
        /// export.
        /// </summary>
        public TestImportExportService(string? encodeData)
            : base(new TokenProviderSettings { Key = Key }, new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?> { ["ImportExportSetting:EncodeData"] = encodeData }).Build())
        {
        }

        public Task Export(string rootPath, string filename, Func<Guid, PaginationRequest, Task<Pagination<int>>> action)
        {
            return HandleExportJsonFile(Guid.NewGuid(), rootPath, filename, new PaginationRequest(), action);
        }

        /// <summary>
        /// With the defaults, nothing is saved and Import returns the rows it read.
        /// </summary>
        public Task<List<int>?> Import(Guid applicationId, string filePath, bool isSaveData = false, Func<Guid, List<int>, RequestUser, Task<List<int>>> action = null)
        {
            return HandleImportJsonFile(applicationId, filePath, isSaveData, action);
        }
    }
}
