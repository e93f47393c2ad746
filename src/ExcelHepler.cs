/*
 * Static helpers used while building or reading spreadsheets. They convert genders, dates and
 * GUIDs to and from text, look up metadata field values by name, join strings, check image
 * extensions, replace cell comments and make unique file name suffixes. GetFileTemplate opens a
 * template workbook through ExcelFileHandler and returns a copy of it in memory.
 */
using Microsoft.AspNetCore.Http;
using GALREVAN.Framework.BackgroundProcesses.ImportExport;
using GALREVAN.Framework.Entities;
using GALREVAN.Framework.Entities.Metadata;
using Syncfusion.XlsIO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace GALREVAN.Framework.BackgroundProcesses.ImportExport
{
    public static class ExcelHepler
    {
        /// <summary>
        /// Maps 1, 0 and 2 to fixed labels; null or any other number gives an empty string.
        /// </summary>
        public static string GetGender(int? value)
        {
            return value switch
            {
                null => string.Empty,
                1 => "Nam",
                0 => "Nữ",
                2 => "Khác",
                _ => string.Empty
            };
        }
        /// <summary>
        /// Takes the first entry whose FieldName matches exactly, case included; a null list or no
        /// match gives an empty string.
        /// </summary>
        public static string GetFieldValueTexts(this List<MetadataValue> metadataValues, string fieldName)
        {
            if (metadataValues == null)
            {
                return string.Empty;
            }
            var field = metadataValues.FirstOrDefault(x => x.FieldName == fieldName);
            if(field != null)
            {
                return field.FieldValueTexts;
            }
            else
            {
                return string.Empty;
            }
        }
        public static string GetFieldValue(this List<MetadataValue> metadataValues, string fieldName)
        {
            if (metadataValues == null)
            {
                return string.Empty;
            }
            var field = metadataValues.FirstOrDefault(x => x.FieldName == fieldName);
            if (field != null)
            {
                return field.FieldValues;
            }
            else
            {
                return string.Empty;
            }
        }
        public static string FormatDate(this DateTime? dateTime, string format = "dd/MM/yyyy")
        {
            if (dateTime.HasValue)
            {
                return dateTime.Value.ToString(format);
            }
            else
            {
                return string.Empty;
            }
        }
        public static DateTime? ConvertStringToDate(string dateString)
        {
            if (string.IsNullOrEmpty(dateString))
            {
                return null;
            }
            // Reversing the /-separated parts turns day/month/year into year-month-day before
            // parsing. Text without / is parsed unchanged, and unparseable text gives null.
            var reversedDateString = string.Join('-', dateString.Split('/').Reverse());
            return DateTime.TryParse(reversedDateString, out var result) ? result : null;
        }
        // Hàm tiền xử lý comment và tránh null
        public static IRichTextString AddCommentIfNotNull(this IRange range)
        {
            // Xử lý comment cũ
            if (range.Comment != null)
            {
                // Removing the old comment first means the returned rich text belongs to a fresh
                // comment instead of adding to the old one.
                range.Comment.Remove();
            }
            // Thêm comment mới
            return range.AddComment().RichText;
        }
        /// <summary>
        /// Joins the current local time in ticks with the first eight hex characters of a new GUID,
        /// so calls made in the same tick still get different GUID parts.
        /// </summary>
        public static string CreateSuffixFileName()
        {
            Guid newGuid = Guid.NewGuid();
            string shortGuid = newGuid.ToString().Substring(0, 8);
            long ticks = DateTime.Now.Ticks;
            return $"{ticks}{shortGuid}";
        }

        public static  MetaField BuildMetadataStatus(string value)
        {
            return new MetaField()
            {
                Id = Guid.NewGuid(),
                FieldName = "CardStatus",
                FieldValues = value
            };
        }

        /// <summary>
        /// A missing key and a null value both give an empty string; other values go through
        /// ToString.
        /// </summary>
        public static string TryGetValue(this Dictionary<string, object> data, string key)
        {
            if (data.TryGetValue(key, out var value))
            {
                return value?.ToString() ?? string.Empty;
            }
            return string.Empty;
        }
        public static Guid TryConvertToGuid(this Dictionary<string, object> data, string key)
        {
            Guid outGuid = Guid.Empty;
            // This one-argument call resolves to the extension above, so a missing key counts as
            // empty.
            if (string.IsNullOrEmpty(data.TryGetValue(key)))
            {
                return outGuid;
            }
            else
            {
                // Guid.TryParse leaves Guid.Empty on failure, so malformed text also gives
                // Guid.Empty.
                Guid.TryParse(data.TryGetValue(key),out outGuid);
                return outGuid;
            }
        }

        /// <summary>
        /// Joins the non-empty values with " | ", skipping null and empty ones. For a, an empty
        /// value and b, the result is "a | b"; with no non-empty values it is an empty string.
        /// </summary>
        public static string AppendString(List<string> values)
        {
            string resultString = string.Empty;
            int position = 0;
            for (int i = 0; i < values.Count; i++)
            {
                if (!string.IsNullOrEmpty(values[i]))
                {
                    if (position == 0)
                    {
                        resultString += values[i];
                    }
                    else if (position > 0)
                    {
                        resultString = $"{resultString} | {values[i]}";
                    }
                    position++;
                }
            }
            return resultString;
        }
        public static bool IsImageFile(string fileName)
        {
            // Matches only .png, .jpeg and .jpg, ignoring case; a name without an extension gives
            // false.
            var extension = Path.GetExtension(fileName);
            return extension.Equals(".png", StringComparison.OrdinalIgnoreCase) ||
                   extension.Equals(".jpeg", StringComparison.OrdinalIgnoreCase) ||
                   extension.Equals(".jpg", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Opens the template read-only, loads it as a workbook and saves a copy into memory. The
        /// handler and file are disposed in finally, and any failure is rethrown as
        /// ArgumentException that keeps the original as the inner exception.
        /// </summary>
        public static async Task<MemoryStream> GetFileTemplate(string foderPatch, string templateExcel)
        {
            ExcelFileHandler? excelHandler = null;
            try
            {
                string templateFilePath = Path.Combine(foderPatch, templateExcel);
                excelHandler = new ExcelFileHandler(templateFilePath, FileMode.Open, FileAccess.Read);
                excelHandler.DefaultConfigureExcel();
                return await Task.FromResult(excelHandler.SaveMemoryStream());
            }
            catch (Exception ex)
            {
                throw new ArgumentException(ex.Message, ex);
            }
            finally
            {
                excelHandler?.Dispose();
            }
        }
    }
}
