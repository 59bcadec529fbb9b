/*
 * A property bag with no logic that holds user account fields, password and confirmation, captcha
 * text and image, and a return URL.
 */
namespace FenriRo
{
    public class ConsumerUserViewModel
    {
        public string UserID { get; set; }

        public string Username { get; set; }

        /// <summary>
        /// This is an int, so it reads 0 when unset, while every string property here starts as
        /// null.
        /// </summary>
        public int CompanyId { get; set; }

        public string Email { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Nothing in this class checks that this matches Password.
        /// </summary>
        public string ConfirmPassword { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string CaptchaText { get; set; }

        public string CaptchaImage { get; set; }

        public string CaptchaTextHidden { get; set; }

        public string returnUrl { get; set; }
    }
}
