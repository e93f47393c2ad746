using System;

namespace GALREVAN.Framework.Business
{
    /// <summary>
    /// The user a call runs as.
    /// </summary>
    public class RequestUser
    {
        public Guid ApplicationId { get; set; }
        public Guid UserId { get; set; }
        public string UserName { get; set; }
        public bool IsSuperUser { get; set; }
    }
}
