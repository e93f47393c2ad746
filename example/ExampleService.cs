/*
 * Exposes the base class's protected JSON export and import as two public calls. Each call passes
 * a new random Guid as the application id. Export starts from an empty PaginationRequest and lets
 * the base walk the pages. The base reports each page through LogExportProgress, which prints it.
 */
using GALREVAN.Framework.BackgroundProcesses.ImportExport;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common.Configs;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

/// <summary>
/// The caller's job: exports rows from a paged source and imports them back as the system user.
/// </summary>
public class ExampleService : BaseImportExportService
{
    public ExampleService(TokenProviderSettings tokenProviderSettings, IConfiguration configuration)
        : base(tokenProviderSettings, configuration)
    {
    }

    /// <summary>
    /// The new PaginationRequest leaves PageSize and CurrentPage at 0. The tests, using the same
    /// pattern, see the base ask for page 1, 2 and 3 of size 100 for 250 rows.
    /// </summary>
    public Task Export(string rootPath, string filename, Func<Guid, PaginationRequest, Task<Pagination<string>>> source)
    {
        return HandleExportJsonFile(Guid.NewGuid(), rootPath, filename, new PaginationRequest(), source);
    }

    /// <summary>
    /// Passing true makes the base hand the rows it read, plus a RequestUser, to save. Import then
    /// returns whatever save returns.
    /// </summary>
    public Task<List<string>?> Import(string filePath, Func<Guid, List<string>, RequestUser, Task<List<string>>> save)
    {
        return HandleImportJsonFile(Guid.NewGuid(), filePath, true, save);
    }

    /// <summary>
    /// Only the page number is used here; T is ignored.
    /// </summary>
    protected override void LogExportProgress<T>(int currentPage)
    {
        Console.WriteLine($"Export: page {currentPage}");
    }
}
