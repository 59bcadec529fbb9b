namespace FenriRo.Pages
{
    /// <summary>
    /// Static holder so pages opened from the login page can call back into it.
    /// </summary>
    public class LoginPageHelper
    {
        /// <summary>
        /// Null until the login page assigns itself.
        /// </summary>
        public static ILoginFunctions LoginFunctions { get; set; }
    }
}
