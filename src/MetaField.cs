/*
 * A field with a Guid id, a name and its values held as one string.
 */
using System;

namespace GALREVAN.Framework.Entities
{
    public class MetaField
    {
        public Guid Id { get; set; }
        public string FieldName { get; set; }
        public string FieldValues { get; set; }
    }
}
