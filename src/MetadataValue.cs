namespace GALREVAN.Framework.Entities.Metadata
{
    /// <summary>
    /// FieldValues holds the raw value and FieldValueTexts its display text.
    /// </summary>
    public class MetadataValue
    {
        public string FieldName { get; set; }
        public string FieldValues { get; set; }
        public string FieldValueTexts { get; set; }
    }
}
