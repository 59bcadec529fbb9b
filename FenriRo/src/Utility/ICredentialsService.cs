/*
 * Saves, reads and deletes one stored set of login credentials: user name, password, user id and
 * tenant Guid. It also offers a check for whether any are saved.
 */
using System;

namespace FenriRo.Utility
{
    public interface ICredentialsService
    {
        string UserId { get; }

        string UserName { get; }

        string Password { get; }

        Guid TenantIdentifier { get; }

        void SaveCredentials(string userName, string password, string userId, Guid tenantIdentifier);

        void DeleteCredentials();

        bool DoCredentialsExist();
    }
}
