/*
 * Plain holder for a user's guest flag, password, id and name, with every member kept through
 * linking by Preserve.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FenriRo.Models
{
    [Preserve(AllMembers = true)]
    public class User
    {
        public User()
        {
        }

        public bool IsGuest { get; set; }

        public string Password { get; set; }

        public string UserID { get; set; }

        public string UserName { get; set; }
    }
}
