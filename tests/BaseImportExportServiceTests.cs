/*
 * Checks JSON export and import through TestImportExportService, using an in-memory source of 250
 * ints paged like the demo. The tests cover each EncodeData setting, the paging requests the base
 * makes, and the file it writes. They also cover the user handed to the save callback and the
 * ArgumentException messages for missing, empty and wrongly encoded files.
 */
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace GALREVAN.Framework.BackgroundProcesses.ImportExport.Tests
{
    public class BaseImportExportServiceTests
    {
        /// <summary>
        /// 250 rows make the last page of 100 a partial one of 50, so the paging has to stop on
        /// TotalPages and not on a short page.
        /// </summary>
        private static readonly List<int> Rows = Enumerable.Range(1, 250).ToList();

        /// <summary>
        /// CurrentPage is 1-based; TotalPages is the rounded-up quotient, 3 for 250 rows at 100 a
        /// page.
        /// </summary>
        private static Task<Pagination<int>> PagedSource(Guid applicationId, PaginationRequest query)
        {
            return Task.FromResult(new Pagination<int>
            {
                Content = Rows.Skip((query.CurrentPage - 1) * query.PageSize).Take(query.PageSize).ToList(),
                TotalPages = (Rows.Count + query.PageSize - 1) / query.PageSize
            });
        }

        /// <summary>
        /// A null value leaves the setting unset; this case must behave like "false" and write
        /// plain data.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("false")]
        [InlineData("true")]
        public async Task ExportWritesEveryPageIntoOneFile(string? encodeData)
        {
            var folder = TestFiles.NewFolder();
            var requests = new List<(int, int)>();
            await new TestImportExportService(encodeData).Export(folder, "rows.json", (applicationId, query) =>
            {
                requests.Add((query.CurrentPage, query.PageSize));
                return PagedSource(applicationId, query);
            });

            // The base must ask for size 100 from page 1 and stop after TotalPages pages, with no
            // extra request.
            Assert.Equal([(1, 100), (2, 100), (3, 100)], requests);
            // Only rows.json may be left in the folder, so all pages land in a single file.
            Assert.Equal(["rows.json"], Directory.GetFiles(folder).Select(Path.GetFileName));
            // The file is a JSON object whose "data" property holds the rows, serialized as one
            // string.
            var data = JObject.Parse(File.ReadAllText(Path.Combine(folder, "rows.json")))["data"]!.ToString();
            var plain = JsonConvert.SerializeObject(Rows);
            // When encrypted, the data must decrypt with the Key given in TokenProviderSettings
            // back to the plain JSON array.
            Assert.Equal(plain, encodeData == "true" ? Encrypt.DecryptText(data, TestImportExportService.Key) : data);
            // The data must differ from the plain text exactly when EncodeData is "true".
            Assert.Equal(encodeData == "true", data != plain);
        }

        [Theory]
        [InlineData("false")]
        [InlineData("true")]
        public async Task ImportReadsTheExportBackAndSavesAsTheSystemUser(string encodeData)
        {
            var service = new TestImportExportService(encodeData);
            var folder = TestFiles.NewFolder();
            await service.Export(folder, "rows.json", PagedSource);
            var path = Path.Combine(folder, "rows.json");

            // Without saving, Import returns the rows it read, which must equal the exported list.
            Assert.Equal(Rows, await service.Import(Guid.NewGuid(), path));
            var applicationId = Guid.NewGuid();
            RequestUser? user = null;
            var saved = await service.Import(applicationId, path, true, (id, rows, requestUser) =>
            {
                user = requestUser;
                return Task.FromResult(new List<int> { rows.Count });
            });
            // The save callback returns one count, so [250] shows it received all 250 rows in a
            // single list and that Import returned the callback's result.
            Assert.Equal([250], saved);
            Assert.Equal(Constants.Constants.UserConstants.InternalSystemUserId, user!.UserId);
            // The system user carries the application id given to Import, the name
            // "InternalSystem" and no super-user flag.
            Assert.Equal(("InternalSystem", applicationId, false), (user.UserName, user.ApplicationId, user.IsSuperUser));
        }

        [Fact]
        public async Task ImportAndExportFailures()
        {
            var folder = TestFiles.NewFolder();
            var plain = new TestImportExportService("false");
            var missing = await Assert.ThrowsAsync<ArgumentException>(() => plain.Import(Guid.Empty, Path.Combine(folder, "missing.json")));
            Assert.Equal("FileNotFound", missing.Message);

            File.WriteAllText(Path.Combine(folder, "empty.json"), "");
            var empty = await Assert.ThrowsAsync<ArgumentException>(() => plain.Import(Guid.Empty, Path.Combine(folder, "empty.json")));
            Assert.Equal("FileContentIsEmpty", empty.Message);

            await plain.Export(folder, "rows.json", PagedSource);
            // A plain export read with encoding on must fail as "FileNotCorrectFormat"; the plain
            // JSON array is not Base64 text, so it cannot be decrypted.
            var encoded = await Assert.ThrowsAsync<ArgumentException>(() => new TestImportExportService("true").Import(Guid.Empty, Path.Combine(folder, "rows.json")));
            Assert.Equal("FileNotCorrectFormat", encoded.Message);

            // A setting other than true, false or unset makes Export throw FormatException.
            await Assert.ThrowsAsync<FormatException>(() => new TestImportExportService("yes").Export(folder, "other.json", PagedSource));
        }
    }
}
