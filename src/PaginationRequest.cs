namespace GALREVAN.Framework.Business
{
    /// <summary>
    /// Base of every paged query model.
    /// </summary>
    public class PaginationRequest
    {
        public int PageSize { get; set; }
        public int CurrentPage { get; set; }
    }
}
