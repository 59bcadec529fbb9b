/*
 * Builds a month picker: a CalendarGrid under a header row holding back and forward buttons around
 * the month and year labels. Each arrow click builds a new CalendarGrid one month away, swaps it
 * into the same layout in place of the old one, and rewrites both labels from the new grid's date.
 * The optional date picks the first month shown, and without it the current month is used. Paging
 * back stops once the current month is shown, while paging forward has no limit.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

namespace FenriRo
{
    public class CalendarPage : ContentPage
    {
		/// <summary>
		/// Replaced on each arrow click. Both handlers read its Date.Value to step months, so they
		/// rely on every grid built here carrying a date.
		/// </summary>
		private CalendarGrid grid;

		public CalendarPage(DateTime? date = null)
		{
			StackLayout masterLayout = new StackLayout();

			StackLayout buttonLayout = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Start
			};

			StackLayout backLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = 5
			};

			StackLayout calendarLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};

			StackLayout dateLayout = new StackLayout
			{
				VerticalOptions = LayoutOptions.CenterAndExpand
			};

			// Indexed by Month - 1 because DateTime.Month runs from 1 to 12, so month 3 reads
			// index 2, MARCH.
			var months = new List<string>(){
				"JANUARY",
				"FEBRUARY",
				"MARCH",
				"APRIL",
				"MAY",
				"JUNE",
				"JULY",
				"AUGUST",
				"SEPTEMBER",
				"OCTOBER",
				"NOVEMBER",
				"DECEMBER"
			};



			// The first grid gets true as its second argument. The arrow handlers pass true only
			// for the month of date.
			grid = new CalendarGrid(date, true);

			Label monthLabel = new Label
			{
				Text = date.HasValue ? months[date.Value.Month - 1] : months[DateTime.Now.Month - 1],
				FontSize = 18,
				TextColor = UIConstants.PrimaryColor,
				HorizontalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.End,
				VerticalTextAlignment = TextAlignment.Center
			};

			Label yearLabel = new Label
			{
				Text = date.HasValue ? date.Value.Year.ToString() : DateTime.Now.Year.ToString(),
				FontSize = 14,
				TextColor = UIConstants.PrimaryColor,
				HorizontalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.Start,
				VerticalTextAlignment = TextAlignment.Start
			};

			Button backwards = new Button
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Image = ImageSource.FromFile("left.png") as FileImageSource
			};

			backwards.Clicked += (sender, e) =>
			{
				// True only when the previous month has the same month and year as date. For
				// example, if date falls in March and the grid shows April of that year,
				// AddMonths(-1) gives March and the flag is true. With no date it is always false.
				bool showsRequestedMonth = (date.HasValue && grid.Date.Value.AddMonths(-1).Month == date.Value.Month && grid.Date.Value.AddMonths(-1).Year == date.Value.Year);

				// When the grid already shows the current month and year, the click does nothing.
				if (grid.Date.Value.Month == DateTime.Now.Month && grid.Date.Value.Year == DateTime.Now.Year)
				{
					return;
				}

				var newGrid = new CalendarGrid(grid.Date.Value.AddMonths(-1), showsRequestedMonth);

				// Removing before adding keeps a single grid in calendarLayout, and Add puts the
				// new grid after the header row, where the old one sat.
				calendarLayout.Children.Remove(grid);
				calendarLayout.Children.Add(newGrid);
				// Updating the field makes the next click step from the month now on screen.
				grid = newGrid;

				monthLabel.Text = months[grid.Date.Value.Month - 1];
				yearLabel.Text = grid.Date.Value.Year.ToString();
			};

			Button forwards = new Button
			{
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Image = ImageSource.FromFile("right.png") as FileImageSource
			};

			forwards.Clicked += (sender, e) =>
			{
				// The same check as the back button, one month ahead. AddMonths rolls December
				// over into January of the next year, so the year comparison still holds.
				bool showsRequestedMonth = (date.HasValue && grid.Date.Value.AddMonths(1).Month == date.Value.Month && grid.Date.Value.AddMonths(1).Year == date.Value.Year);
				var newGrid = new CalendarGrid(grid.Date.Value.AddMonths(1), showsRequestedMonth);

				calendarLayout.Children.Remove(grid);
				calendarLayout.Children.Add(newGrid);
				grid = newGrid;

				monthLabel.Text = months[grid.Date.Value.Month - 1];
				yearLabel.Text = grid.Date.Value.Year.ToString();
			};

			Button okButton = new Button
			{
				Text = "OK",
				BorderColor = UIConstants.PrimaryColor,
				TextColor = UIConstants.PrimaryColor,
				BorderWidth = 1,
				HeightRequest = 35,
				WidthRequest = 80
			};

			Button cancelButton = new Button
			{
				Text = "CANCEL",
				BorderColor = UIConstants.PrimaryColor,
				TextColor = UIConstants.PrimaryColor,
				BorderWidth = 1,
				WidthRequest = 80,
				HeightRequest = 35
			};

			dateLayout.Children.Add(monthLabel);
			dateLayout.Children.Add(yearLabel);

			backLayout.Children.Add(backwards);
			backLayout.Children.Add(dateLayout);
			backLayout.Children.Add(forwards);

			calendarLayout.Children.Add(backLayout);
			calendarLayout.Children.Add(grid);

			buttonLayout.Children.Add(okButton);
			buttonLayout.Children.Add(cancelButton);

            masterLayout.Children.Add(calendarLayout);

            Content = calendarLayout;
        }
    }
}
