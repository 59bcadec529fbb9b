/*
 * Modal page that reads the bundled terms-and-conditions HTML from the assembly's embedded
 * resources and shows it in a WebView filling the page. A bottom bar sits underneath, and its back
 * button closes the modal.
 */
using System;
using System.IO;
using System.Reflection;
using FenriRo.CustomControls;
using FenriRo.Pages.Base;
using Xamarin.Forms;

namespace FenriRo.Pages
{
    public class TermsAndConditionsPage : Pages.Base.BaseContentPage
    {
        /// <summary>
        /// These arguments make the page modal with no back button or logo in the title bar,
        /// matching its dismissal through PopModalAsync.
        /// </summary>
        public TermsAndConditionsPage() : base(true, false, false)
        {
            NavigationBarView.Title = "terms and conditions";
            Padding = 0;

            MainLayout.Children.Add(CreateTermsAndConditionsPage(), Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((p) => { return p.Width; }), Constraint.RelativeToParent((p) => { return p.Height; }));

            Content = MasterLayout;
        }

        public StackLayout CreateTermsAndConditionsPage()
        {
            var assembly = typeof(TermsAndConditionsPage).GetTypeInfo().Assembly;
            // The resource name must match the embedded file's namespace-qualified path; otherwise
            // the stream is null and StreamReader throws.
            Stream stream = assembly.GetManifestResourceStream("FenriRo.HtmlViews.TermsAndConditions.html");
            string text;
            using (var reader = new StreamReader(stream))
            {
                text = reader.ReadToEnd();
            }

            HtmlWebViewSource htmlSource = new HtmlWebViewSource { Html = text };
            WebView web = new WebView
            {
                Source = htmlSource,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            BottomNavLayout bottomNav = new BottomNavLayout();
            // Only the back button stays visible, and it acts as the close control.
            bottomNav.ContinueButton.IsVisible = false;
            bottomNav.BackButton.Clicked += closeButton_Clicked;

            StackLayout bottomNavBoundaryLayout = new StackLayout
            {
                Children = { bottomNav }
            };

            return new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Children =
                {
                   web,
                   bottomNavBoundaryLayout
                }
            };
        }


        /// <summary>
        /// Dismisses the modal this page was pushed as.
        /// </summary>
        void closeButton_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }
    }
}
