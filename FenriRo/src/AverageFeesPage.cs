/*
 * Fetches the average fees for one search and shows them as a header sentence above a framed list
 * of fee rows, or shows an error message if anything fails. The constructor places an empty stack
 * in MainLayout and then starts LoadData. LoadData awaits SearchControl.GetAverageFees, stores the
 * payload in Model and only then builds the view. CreateLayout takes the header figures from
 * App.searchModel and hands the rows to CreateFeeGrid, which reads Model.Fees, so both must run
 * after Model is set.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using FenriRo.CustomControls;
using FenriRo.Pages.Base;

namespace FenriRo
{
    public class AverageFeesPage : Pages.Base.BaseContentPage
    {
        private readonly Color keyFontColor = Color.Black;
        private readonly double keyFontSize = 14;
        /// <summary>
        /// Never assigned, so the fee labels get this enum's default value.
        /// </summary>
        private readonly FontAttributes keyAttribute;
        /// <summary>
        /// Full-size stack that receives the finished layout once the data arrives; the error path
        /// removes it along with the rest of MainLayout.
        /// </summary>
        readonly StackLayout content;
        private AverageFeesModel Model { get; set; }
        /// <summary>
        /// The constructor returns before loading finishes, because LoadData is async void and is
        /// not awaited.
        /// </summary>
        public AverageFeesPage(Guid searchID) : base(true, false, false)
        {
            NavigationBarView.Title = "average fees";
            content = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            MainLayout.Children.Add(content,
                Constraint.Constant(0), Constraint.Constant(0),
                Constraint.RelativeToParent(p => p.Width), Constraint.RelativeToParent(p => p.Height)
                );
            Content = MasterLayout;
            LoadData(searchID);
        }
        public StackLayout CreateLayout()
        {
            var layout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = Color.White,
                Padding = 10,
            };
            string message;
            // When SearchNeeds is 5 or 6 the sales amount is left out of the sentence. The {n:C}
            // placeholders format amounts as currency in the current culture.
            if(!(App.searchModel.SearchNeeds == 5 || App.searchModel.SearchNeeds == 6))
            {
                message = "The average fees and charges in zip code {0} for Sales Amount {1:C} and Loan Amount {2:C} are:";
                message = string.Format(message, App.searchModel.ZipCode, App.searchModel.SalesAmount, App.searchModel.LoanAmount);
            }
            else
            {
                message = "The average fees and charges in zip code {0} for Loan Amount {1:C} are:";
                message = string.Format(message, App.searchModel.ZipCode, App.searchModel.LoanAmount);
            }
            var helpTextCell = new ContentView()
            {
                Padding = 5,
                Content = new TCLabel { Text = message, HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.Center, FontSize = 16, TextColor = Color.Black },
                BackgroundColor = UIConstants.LightPurple
            };

            var helpViewLayout = new StackLayout
            {
                Padding = 0,
                Children = { helpTextCell }
            };
            layout.Children.Add(helpViewLayout);

            // The rows are copied into afeelist and then into a stack with zero spacing, so the
            // rows touch and the stripes run without gaps.
            var feelist = CreateFeeGrid();
            var afeelist = new List<StackLayout>();
            foreach(var fee in feelist)
            {
                afeelist.Add(fee);
            }
            StackLayout feelayout = new StackLayout { Spacing = 0 };
            foreach (var fee in afeelist)
            {
                feelayout.Children.Add(fee);
            }

            // The height is 50 per row, so 4 fees give 200 and no fees give 0. The 30-unit top
            // padding lets the frame's PrimaryColor show above the first row.
            var frame = new TCFrame
            {
                BackgroundColor = UIConstants.PrimaryColor,
                CornerRadius = 8,
                WidthRequest = 50,
                HeightRequest = afeelist.Count * 50,
                Padding = new Thickness(0,30,0,0),
                HasShadow = false,
                Content = feelayout
               
            };
            layout.Children.Add(frame);
            return layout;
        }
        /// <summary>
        /// Shows the loading indicator, then builds the page. Because CreateLayout also runs inside
        /// the try, an exception from the request, from a missing payload or from building the
        /// layout is caught and leads to the error view. StopLoadingPage runs on both paths.
        /// </summary>
        public async void LoadData(Guid searchID)
        {
            await StartLoadingPage();
            try
            {
                var model = await SearchControl.GetAverageFees(searchID);
                // Model has to be set before CreateLayout runs, since CreateFeeGrid reads
                // Model.Fees.
                Model = model.Payload;
                content.Children.Add(CreateLayout());
            }
            catch
            {
                var layout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Spacing = 20,
                    Padding = 20
                };
                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 18,
                    TextColor = Color.Black,
                    Text = "There was an error contacting the server"
                };
                layout.Children.Add(label);
                // Clearing MainLayout removes the content stack, so the error message fills the
                // page on its own.
                MainLayout.Children.Clear();
                MainLayout.Children.Add(layout,
                Constraint.Constant(0), Constraint.Constant(0),
                Constraint.RelativeToParent(p => p.Width), Constraint.RelativeToParent(p => p.Height)
                );
                Content = MasterLayout;
            }
            await StopLoadingPage();
        }

        /// <summary>
        /// Builds one horizontal row per fee. The name sits on the left at 150 wide and wraps, and
        /// the value is right-aligned inside a 100-wide stack. An empty Fees list returns an empty
        /// list of rows.
        /// </summary>
        public List<StackLayout> CreateFeeGrid()
        {
            var rows = new List<StackLayout>();
            for (int i = 0; i < Model.Fees.Count; i++)
            {
                var line = new StackLayout
                {
                    Padding = 10,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White
                };
                // Odd indexes get the light purple background, so the stripes alternate starting
                // with white at index 0.
                if(i % 2 == 1)
                {
                    line.BackgroundColor = UIConstants.LightPurple;
                }
                var nameLabel = new TCLabel
                {
                    Text = Model.Fees[i].FeeName,
                    LineBreakMode = LineBreakMode.WordWrap,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    FontSize = keyFontSize,
                    FontAttributes = keyAttribute,
                    TextColor = keyFontColor,
                    WidthRequest = 150
                };
                line.Children.Add(nameLabel);
                var valueLayout = new StackLayout
                {
                    WidthRequest = 100,
                    HorizontalOptions = LayoutOptions.End
                };
                var valueLabel = new TCLabel
                {
                    Text = Model.Fees[i].FeeValue,
                    FontSize = keyFontSize,
                    FontAttributes = keyAttribute,
                    TextColor = keyFontColor,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.End
                };
                valueLayout.Children.Add(valueLabel);
                line.Children.Add(valueLayout);
                // The last row is restyled after striping, so its style always wins. With 4 fees,
                // index 3 would be purple but ends up PrimaryColor with white text, which sets it
                // apart from the other rows.
                if (i == Model.Fees.Count - 1)
                {
                    line.BackgroundColor = UIConstants.PrimaryColor;
                    valueLabel.TextColor = Color.White;
                    nameLabel.TextColor = Color.White;
                }
                rows.Add(line);
            }
            return rows;
        } 
    }
}
