/*
 * Page contract to redraw the HUD from a fee sheet and to continue either as a guest or with a
 * given user.
 */
using FenriRo.Business;
using FenriRo.Models;
using System.Threading.Tasks;


namespace FenriRo.Pages
{
    public interface IFeeDetailPage
    {
        void RefreshHUD(FenriRoVendorFeeDetail feeSheet);

        Task ProceedAsGuest();

        Task Proceed(UserModel user);
    }
}
