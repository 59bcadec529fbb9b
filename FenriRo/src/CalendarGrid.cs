/*
 * Builds a 7-by-7 month grid of day buttons under a header row and reports the picked day. The
 * constructor gets cell texts from CalendarModel for Date's year and month, marks the cell
 * matching Date's day when showDate is set, and wires every button to one click handler. Clicking
 * a numbered cell rebuilds Date with that day, moves the highlight from the previous button, hands
 * the date to CalendarHelper.CalendarFunctions and closes the modal page.
 */
using System;
using Xamarin.Forms;

namespace FenriRo
{
    public class CalendarGrid : Grid
    {
        /// <summary>
        /// The button currently highlighted with ThirdColor; the click handler resets it to
        /// PrimaryColor when another day is chosen.
        /// </summary>
        Button previous;
        /// <summary>
        /// When false, the constructor leaves Date's day unhighlighted, though clicks still
        /// highlight the chosen button.
        /// </summary>
        bool ShowDate;
        public DateTime? Date;

        /// <summary>
        /// Date must hold a value, because the constructor reads Date.Value to pick the month it
        /// lays out.
        /// </summary>
        public CalendarGrid(DateTime? date = null, bool showDate = true)
        {
            ShowDate = showDate;
            HorizontalOptions = LayoutOptions.Center;
            Date = date;

            // Seven auto-sized rows and columns match the 7x7 cell table read from CalendarModel.
            RowDefinitions = new RowDefinitionCollection()
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto }
            };

            ColumnDefinitions = new ColumnDefinitionCollection()
            {
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Auto }
            };

            RowSpacing = 1;
            ColumnSpacing = 1;

            CalendarModel cm = new CalendarModel();
            cm.SetMonth(Date.Value.Year, Date.Value.Month, 0);
            var calendar = cm.calendar;

            for (int i = 0; i < 7; i++)
            {
                for (int j = 0; j < 7; j++)
                {
                    // Row 0 becomes non-clickable labels; rows 1 to 6 become buttons.
                    if (i == 0)
                    {
                        var headerLabel = new Label
                        {
                            HeightRequest = 40,
                            WidthRequest = 40,
                            BackgroundColor = Color.White,
                            TextColor = UIConstants.PrimaryColor,
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalTextAlignment = TextAlignment.Center,
                            Text = calendar[i, j]
                        };
                        Children.Add(headerLabel, j, i);
                    }

                    else
                    {
                        Button btn = new Button
                        {
                            Text = calendar[i, j],
                            TextColor = Color.White,
                            HeightRequest = 40,
                            WidthRequest = 40,
                            BackgroundColor = UIConstants.PrimaryColor,
                            CornerRadius = 0
                        };

                        // Blank cells skip the day comparison, and non-blank cells must parse as
                        // integers. For example, a cell "15" when Date falls on day 15 gets
                        // ThirdColor.
                        if (!string.IsNullOrWhiteSpace(calendar[i, j]) && Date.HasValue)
                        {
                            if (int.Parse(calendar[i, j]) == Date.Value.Day)
                            {
                                if(Date.Value.Month == Date.Value.Month)
                                {
                                    if(ShowDate)
                                    {
                                        btn.BackgroundColor = UIConstants.ThirdColor;
                                        previous = btn;
                                    }
                                }
                            }
                        }

                        btn.Clicked += CalendarButton_Clicked;
                        Children.Add(btn, j, i);
                    }
                }
            }
        }

        public void CalendarButton_Clicked(object sender, EventArgs e)
        {
            Button clickedButton = sender as Button;
            var content = clickedButton.Text;

            // Blank buttons do nothing, so padding cells can't be picked.
            if (!string.IsNullOrWhiteSpace(content))
            {
                // Keeps the year and month and swaps only the day; clicking "7" moves Date to day
                // 7 of the same month.
                Date = new DateTime(Date.Value.Year, Date.Value.Month, int.Parse(content));
                clickedButton.BackgroundColor = UIConstants.ThirdColor;

                if (previous != null)
                {
                    // Compares text so that re-clicking the highlighted day keeps its color.
                    if (previous.Text != clickedButton.Text)
                    {
                        previous.BackgroundColor = UIConstants.PrimaryColor;
                    }
                }

                previous = clickedButton;

                // CalendarHelper.CalendarFunctions must be assigned before any click reaches here.
                CalendarHelper.CalendarFunctions.SetDate(Date.Value);
                Navigation.PopModalAsync();
            }
        }
    }
}
