using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FenriRo.Pages
{
    /// <summary>
    /// Splash screen: shows a full-screen image on a purple background, then pushes SearchPage2
    /// after a fixed delay and leaves the stack.
    /// </summary>
    public class SplashPage : ContentPage
    {
        internal Image splashImage;
        internal StackLayout SplashStack;

        public SplashPage()
        {
            SplashStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#69308F"),
                Padding = 0
            };

            splashImage = new Image
            {
                Source = ImageSource.FromFile("Default.png"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Must run after the stack and image are built, because it adds the image to the
            // stack.
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Keeps the splash visible for 3000 ms before navigating.
            await Task.Delay(3000);
            await Navigation.PushAsync(new SearchPage2());
            // Off the stack once the search page is up, so back leaves instead of showing it again.
            Navigation.RemovePage(this);
        }

        public void InitializeComponent() {
            SplashStack.Children.Add(splashImage);
            Content = SplashStack;
        }
    }
}
