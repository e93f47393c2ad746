/*
 * Runs the library end to end as a console demo. It builds the service from appsettings.json, then
 * exports 250 rows to JSON and reads them back. It then opens a workbook and a document from disk
 * as if they were uploaded files, edits and saves them, and prints what some row helpers return.
 * Paths come from the first two arguments, or default to sample files next to the executable.
 */
using GALREVAN.Framework.BackgroundProcesses.ImportExport;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common.Configs;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

// AddJsonFile without optional: true makes Build throw when appsettings.json is missing. Per the
// tests, ImportExportSetting:EncodeData in this configuration decides whether the export is
// encrypted.
var configuration = new ConfigurationBuilder().SetBasePath(AppContext.BaseDirectory).AddJsonFile("appsettings.json").Build();
var service = new ExampleService(configuration.GetSection("TokenProviderSettings").Get<TokenProviderSettings>(), configuration);
// The Excel path comes from args[0] when given; otherwise sample.xlsx next to the executable is
// used.
var excelPath = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "sample.xlsx"));
var wordPath = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "sample.docx"));

// 1. Export 250 made-up rows, 100 a page, into one JSON file.
var rows = Enumerable.Range(1, 250).Select(number => $"Row {number}").ToList();
// CurrentPage is 1-based, so with 100 a page, page 3 is Skip(200).Take(100), which gives 50 rows.
// TotalPages is the rounded-up quotient (250 + 99) / 100 = 3.
await service.Export(AppContext.BaseDirectory, "rows.json", (applicationId, query) => Task.FromResult(new Pagination<string>
{
    Content = rows.Skip((query.CurrentPage - 1) * query.PageSize).Take(query.PageSize).ToList(),
    TotalPages = (rows.Count + query.PageSize - 1) / query.PageSize
}));
// Export returns no path, so the file's location is rebuilt from the same folder and name.
var jsonPath = Path.Combine(AppContext.BaseDirectory, "rows.json");
Console.WriteLine($"Export: {jsonPath}");

// 2. Import it back and save it as the internal system user.
await service.Import(jsonPath, (applicationId, importRows, user) =>
{
    Console.WriteLine($"Import: {importRows.Count} rows as {user.UserName} ({user.UserId})");
    // The rows are handed back unchanged; they become Import's result.
    return Task.FromResult(importRows);
});

// 3. Open the workbook as an upload, comment A1, add two styles and save it.
var excelUpload = Upload(excelPath);
var excelSavedPath = WordFileHandler.GetPathByFile(excelUpload);
using (var excel = new ExcelFileHandler(excelSavedPath, excelUpload))
{
    // Must come before GetWorksheet; the tests show the worksheet getter throws
    // InvalidOperationException until this runs.
    excel.DefaultConfigureExcel();
    var cell = excel.GetWorksheet(0).Range["A1"];
    var text = cell.Text;
    // The tests show an existing comment is replaced, not added to, so A1 ends with one comment.
    cell.AddCommentIfNotNull().Text = "Checked by the example";
    excel.StyleHeader();
    excel.CreateStyleTableRowLeft();
    // Writes the workbook to excelSavedPath, not back to excelPath.
    excel.SaveFileStream();
    Console.WriteLine($"Excel: A1 is \"{text}\", saved with a comment to {excelSavedPath}");
}

// 4. Copy the workbook as a template into memory.
using (var template = await ExcelHepler.GetFileTemplate(Path.GetDirectoryName(excelPath), Path.GetFileName(excelPath)))
{
    // The tests show the template comes back as an in-memory copy at position 0, with the file
    // itself released.
    Console.WriteLine($"Template: {template.Length} bytes");
}

// 5. Open the document as an upload.
var wordUpload = Upload(wordPath);
using (var word = new WordFileHandler(WordFileHandler.GetPathByFile(wordUpload), wordUpload))
{
    // Configures the handler before GetDocument and SaveMemoryStream are used.
    word.DefaultConfigureWord();
    using var saved = word.SaveMemoryStream();
    Console.WriteLine($"Word: \"{word.GetDocument().GetText()}\", {saved.Length} bytes");
}

// 6. Row helpers.
Console.WriteLine($"Helpers: {ExcelHepler.GetGender(1)}, {ExcelHepler.ConvertStringToDate("25/12/2024").FormatDate()}, {ExcelHepler.AppendString(new List<string> { "a", "", "b" })}, {ExcelHepler.IsImageFile("a.PNG")}");

// Reads the whole file into memory and wraps it as an uploaded file named after the file alone,
// under the form field "file".
static FormFile Upload(string path)
{
    var content = File.ReadAllBytes(path);
    return new FormFile(new MemoryStream(content), 0, content.Length, "file", Path.GetFileName(path));
}
