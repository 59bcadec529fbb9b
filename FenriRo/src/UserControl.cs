using System;
using System.Threading.Tasks;
using FenriRo.Models;
using FenriRo.PCL;

namespace FenriRo
{
    /// <summary>
    /// Sign-in, registration and password reset. Passwords go in the request body, never in the
    /// address; the e-mail address of a reset is escaped into its query string, so an '&amp;' or
    /// '+' in it arrives as typed. The /restapi/titlevendors calls go to RealAPI, like the other
    /// calls under that path.
    /// </summary>
    public static class UserControl
    {
        public static async Task<JsonPayload<UserModel>> Login(string userName, string password)
        {
            var user = new User
            {
                UserName = userName,
                Password = password
            };
            return await WebControl.PostAsync<UserModel>(WebConstants.UserLogin, user, true, null);
        }

        public static async Task<JsonPayload<UserModel>> LenderLogin(string userName, string password)
        {
            var user = new User
            {
                UserName = userName,
                Password = password
            };
            return await WebControl.PostAsync<UserModel>(WebConstants.LenderLogin, user, true, WebConstants.RealAPI);
        }

        public static async Task<JsonPayload<UserModel>> Register(string email, string password, string firstName, string lastName)
        {
            var model = new { Email = email, Password = password, FirstName = firstName, LastName = lastName };
            return await WebControl.PostAsync<UserModel>(WebConstants.UserRegister, model, true, null);
        }

        /// <summary>
        /// The e-mail address is also the user name. The password was already compared with its
        /// confirmation on the page, so both carry the same text.
        /// </summary>
        public static async Task<JsonPayload<UserModel>> RegisterLender(string email, string password, string firstName, string lastName)
        {
            var model = new ConsumerUserViewModel
            {
                Username = email,
                Email = email,
                Password = password,
                ConfirmPassword = password,
                FirstName = firstName,
                LastName = lastName,
                CompanyId = App.CompanyId
            };
            return await WebControl.PostAsync<UserModel>(WebConstants.RegisterLender, model, true, WebConstants.RealAPI);
        }

        public static async Task<JsonPayload<bool>> ResetPassword(string email)
        {
            var url = string.Format(WebConstants.ResetPassword, Uri.EscapeDataString(email));
            return await WebControl.GetAsyncPayload<bool>(url, WebConstants.RealAPI, null);
        }
    }
}
