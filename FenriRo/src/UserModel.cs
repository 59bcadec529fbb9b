using System;

namespace FenriRo
{
    /// <summary>
    /// The signed-in user, as the login and register calls return it and as the stored
    /// credentials restore it. An empty TenantIdentifier marks a guest.
    /// </summary>
    public class UserModel
    {
        public string UserId { get; set; }
        public string UserName { get; set; }
        public Guid TenantIdentifier { get; set; }
    }
}
