/*
 * Single hook that shows the password-reset confirmation page.
 */
namespace FenriRo.Pages
{
    public interface ILoginFunctions
    {
        void ShowResetPasswordConfirmationPage();
    }
}
