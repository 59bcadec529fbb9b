/*
 * Shows a title policy document, read from an HTML file embedded in the assembly, in a full-size
 * web view with a Close button below it. The constructor builds the content through
 * CreatePolicyPage, then sets the navigation bar title and hides its back button, so Close is the
 * only control on the page that leaves it.
 */
using System;
using System.Reflection;
using FenriRo.Pages.Base;
using Xamarin.Forms;

namespace FenriRo.Pages
{
    public class OwnersTitlePolicyPage : Pages.Base.BaseContentPage
    {
        public OwnersTitlePolicyPage() : base(false, true, false)
        {
            Padding = 0;
            Content = CreatePolicyPage();
            NavigationBarView.Title = "The Owner's Title Policy";
            NavigationBarView.BackButton.IsVisible = false;
        }

        public StackLayout CreatePolicyPage()
        {
            // The resource name must match the embedded file's manifest name exactly; an unmatched
            // name yields a null stream, which makes the StreamReader constructor throw.
            var stream = typeof(OwnersTitlePolicyPage).GetTypeInfo().Assembly.GetManifestResourceStream("FenriRo.HtmlViews.TitlePolicyContent.html");
            var text = "";
            using (var reader = new System.IO.StreamReader(stream))
                text = reader.ReadToEnd();

            var htmlSource = new HtmlWebViewSource();
            htmlSource.Html = text;
            var webView = new WebView()
            {
                Source = htmlSource,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,

            };
            var closeButton = new TCButton(text: "Close", backgroundColor: UIConstants.PrimaryColor)
            {
                HorizontalOptions = LayoutOptions.End,
            };
            closeButton.Clicked += closeButton_Clicked;

            var closeButtonStackLayout = new StackLayout()
            {
                BackgroundColor = UIConstants.ThirdColor,
                Padding = 15,
                Children =
                {
                    closeButton,
                }
            };
            // The navigation bar, web view and button strip are stacked with no spacing, and the
            // web view expands to take the remaining height.
            return new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Children =
                {
                    NavigationBarView,
                    webView,
                    closeButtonStackLayout
                }
            };
        }

        private void closeButton_Clicked(object sender, EventArgs e)
        {
            // Pops the modal stack, so the page must have been shown with PushModalAsync.
            Navigation.PopModalAsync();
        }
    }
}
