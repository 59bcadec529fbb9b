/*
 * Saves one user's sign-in record as JSON in the current activity's files folder and reads it
 * back. Each property getter calls Read, which reads and deserializes the whole file again, so the
 * values follow the last SaveCredentials or DeleteCredentials.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using FenriRo.Droid.Core;
using FenriRo.Utility;
using Plugin.CurrentActivity;
using Xamarin.Forms;

[assembly: Dependency(typeof(CredentialsServiceDroid))]
namespace FenriRo.Droid.Core
{
    /// <summary>
    /// Keeps the signed-in user across launches ("stay signed in") in a small file in the app's
    /// files folder.
    /// </summary>
    public class CredentialsServiceDroid : ICredentialsService
    {
        /// <summary>
        /// Needs CrossCurrentActivity set up with an activity, which MainActivity does before the
        /// app is loaded.
        /// </summary>
        private static string FilePath => Path.Combine(CrossCurrentActivity.Current.Activity.FilesDir.AbsolutePath, "credentials.json");

        public string UserId => Read()?.UserId;

        public string UserName => Read()?.UserName;

        public string Password => Read()?.Password;

        /// <summary>
        /// With no file, Read gives null and the id falls back to Guid.Empty.
        /// </summary>
        public Guid TenantIdentifier => Read()?.TenantIdentifier ?? Guid.Empty;

        public void SaveCredentials(string userName, string password, string userId, Guid tenantIdentifier)
        {
            var credentials = new StoredCredentials { UserName = userName, Password = password, UserId = userId, TenantIdentifier = tenantIdentifier };
            // Overwrites any earlier file, so only the last saved user is kept.
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(credentials));
        }

        public void DeleteCredentials()
        {
            File.Delete(FilePath);
        }

        public bool DoCredentialsExist()
        {
            return File.Exists(FilePath);
        }

        private static StoredCredentials Read()
        {
            // With no file this gives null, so every property getter returns null rather than
            // throwing.
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<StoredCredentials>(File.ReadAllText(FilePath)) : null;
        }

        private class StoredCredentials
        {
            public string UserName { get; set; }
            public string Password { get; set; }
            public string UserId { get; set; }
            public Guid TenantIdentifier { get; set; }
        }
    }
}
