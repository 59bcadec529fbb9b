/*
 * Application-level hooks to pick the lender, set the main page and log out.
 */
namespace FenriRo
{
    public interface IApp
    {
        void DetermineLender();

        void SetMainPage();

        void Logout();
    }
}
