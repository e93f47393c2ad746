using System.Collections.Generic;

namespace GALREVAN.Framework.Business
{
    /// <summary>
    /// One page of rows and the number of pages the whole query has.
    /// </summary>
    public class Pagination<T>
    {
        public IEnumerable<T> Content { get; set; }
        public int TotalPages { get; set; }
    }
}
