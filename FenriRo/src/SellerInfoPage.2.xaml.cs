using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FenriRo.Pages;

namespace FenriRo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SellerInfoPage : ContentPage,ISearchPageFunctions
	{
		public SellerInfoPage ()
		{
            // Named controls like CommissionFlatEntry stay null until this call builds the XAML.
            InitializeComponent ();
		}
	}
}
