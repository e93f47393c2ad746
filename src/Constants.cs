using System;

namespace GALREVAN.Framework.Constants
{
    public class Constants
    {
        public static class UserConstants
        {
            /// <summary>
            /// The internal system user that background jobs act as.
            /// </summary>
            public static readonly Guid InternalSystemUserId = new("00000000-0000-0000-0000-000000000001");
        }
    }
}
