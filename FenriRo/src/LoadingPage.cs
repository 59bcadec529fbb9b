/*
 * A page showing only a running activity indicator centered on a white background; the indicator
 * is kept in an internal field so other code in the assembly can reach it.
 */
namespace FenriRo
{
	using Xamarin.Forms;
	public class LoadingPage : Pages.Base.BaseContentPage
	{
		internal ActivityIndicator indicator; 

		public LoadingPage () : base (false, false, false)
		{
			this.indicator = new ActivityIndicator {
				IsRunning =  true,
				BackgroundColor = Color.White,
				HeightRequest = 50,
				WidthRequest = 50,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.Center
			};

			StackLayout stackLayout = new StackLayout ()
			{ 
				HorizontalOptions= LayoutOptions.FillAndExpand, 
				VerticalOptions=  LayoutOptions.FillAndExpand, 
				BackgroundColor =  Color.White
			};

			stackLayout.Children.Add (this.indicator);

			this.Content = stackLayout;

		}
	}
}
