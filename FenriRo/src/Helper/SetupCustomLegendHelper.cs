/*
 * Builds a legend for a Microcharts chart: it picks a colour palette by the number of entries,
 * paints each chart entry with its colour, and fills a StackLayout with one LegendItem per entry,
 * in the given order. The palettes are static arrays filled from App.CustomizationSettings, and a
 * built-in hex colour is used wherever a setting is blank. Each entry's label moves from the chart
 * entry into the legend, so the entries passed in are changed in place.
 */
using System;
using System.Linq;
using FenriRo.Controls;
using SkiaSharp;
using Xamarin.Forms;

namespace FenriRo.Helper
{
    public static class SetupCustomLegendHelper
    {
        /// <summary>
        /// The settings are read once, when these static fields are initialized, so later changes
        /// to those settings don't reach the arrays. Each colour string must parse both as a
        /// Xamarin.Forms hex colour and as an SKColor, because both parsers read it.
        /// </summary>
        private static string[] _chart3Color = new string[3]
        {
            string.IsNullOrWhiteSpace(App.CustomizationSettings.ChartColor1) ? "#007aff" : App.CustomizationSettings.ChartColor1,
            string.IsNullOrWhiteSpace(App.CustomizationSettings.ChartColor2) ? "#ff499e" : App.CustomizationSettings.ChartColor2,
            string.IsNullOrWhiteSpace(App.CustomizationSettings.ChartColor3) ? "#ffa600" : App.CustomizationSettings.ChartColor3
        };

        private static string[] _chart4Color = new string[4]
        {
            string.IsNullOrWhiteSpace(App.CustomizationSettings.ChartColor1) ? "#007aff" : App.CustomizationSettings.ChartColor1,
            string.IsNullOrWhiteSpace(App.CustomizationSettings.ChartColor2) ? "#ee52cc" : App.CustomizationSettings.ChartColor2,
            string.IsNullOrWhiteSpace(App.CustomizationSettings.ChartColor3) ? "#ff5d6d" : App.CustomizationSettings.ChartColor3,
            string.IsNullOrWhiteSpace(App.CustomizationSettings.ChartColor4) ? "#ffa600" : App.CustomizationSettings.ChartColor4
        };

        private static string[] _chart5Color = new string[5]
        {
            string.IsNullOrWhiteSpace(App.CustomizationSettings.ChartColor1) ? "#007aff" : App.CustomizationSettings.ChartColor1,
            string.IsNullOrWhiteSpace(App.CustomizationSettings.ChartColor2) ? "#d05de0" : App.CustomizationSettings.ChartColor2,
            string.IsNullOrWhiteSpace(App.CustomizationSettings.ChartColor3) ? "#ff499e" : App.CustomizationSettings.ChartColor3,
            string.IsNullOrWhiteSpace(App.CustomizationSettings.ChartColor4) ? "#ff6f56" : App.CustomizationSettings.ChartColor4,
            string.IsNullOrWhiteSpace(App.CustomizationSettings.ChartColor5) ? "#ffa600" : App.CustomizationSettings.ChartColor5
        };

        private static string[] _chart6Color = new string[6]
        {
            string.IsNullOrWhiteSpace(App.CustomizationSettings.ChartColor1) ? "#007aff" : App.CustomizationSettings.ChartColor1,
            string.IsNullOrWhiteSpace(App.CustomizationSettings.ChartColor2) ? "#ba64e9" : App.CustomizationSettings.ChartColor2,
            string.IsNullOrWhiteSpace(App.CustomizationSettings.ChartColor3) ? "#ff4cba" : App.CustomizationSettings.ChartColor3,
            string.IsNullOrWhiteSpace(App.CustomizationSettings.ChartColor4) ? "#ff5281" : App.CustomizationSettings.ChartColor4,
            string.IsNullOrWhiteSpace(App.CustomizationSettings.ChartColor5) ? "#ff7a47" : App.CustomizationSettings.ChartColor5,
            string.IsNullOrWhiteSpace(App.CustomizationSettings.ChartColor6) ? "#ffa600" : App.CustomizationSettings.ChartColor6
        };
        /// <summary>
        /// Clears and refills customLegend, then returns that same instance.
        /// </summary>
        public static StackLayout SetupCustomLegend(IOrderedEnumerable<Microcharts.ChartEntry> feesInOrder, StackLayout customLegend, string text = null)
        {
            // Seven or more entries get the five-colour palette, whose colours then repeat in
            // order.
            var colors = GetChartColor(feesInOrder.Count());
            customLegend.Children.Clear();

            // A non-blank text adds a bold black heading above the entries; null or whitespace
            // adds no heading.
            if (!string.IsNullOrWhiteSpace(text))
            customLegend.Children.Add(new Label
            {
                Text = text,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black
            });
            for (int i = 0; i < feesInOrder.Count(); i++)
            {
                // Example: eight entries get the five-colour palette, so entry 6 takes colour 6 %
                // 5 = 1, the second one. With three or fewer entries the index never wraps.
                var color = colors[i % colors.Length];
                var chartColor = Color.FromHex(color);
                var item = feesInOrder.ElementAt(i);
                // The chart entry gets the same colour as its legend box, so each slice and its
                // legend row match.
                item.Color = SKColor.Parse(color);
                customLegend.Children.Add(new LegendItem
                {
                    Text = item.Label,
                    Value = item.Value,
                    Color = App.CustomizationSettings.ShowLegendColorSameAsChart ? chartColor : Color.Black,
                    BoxViewColor = chartColor,
                    ShowBoldValue = App.CustomizationSettings.ShowLegendValueBold
                });
                // The label has already been copied into the legend, so clearing it leaves the
                // entry unlabelled on the chart.
                item.Label = string.Empty;
            }
            return customLegend;
        }
        /// <summary>
        /// Maps an entry count to a palette: 6 and 4 get their own arrays, any count up to 3
        /// (including 0) gets the three-colour one, and 5, or 7 and up, get the five-colour one.
        /// </summary>
        private static string[] GetChartColor(int chartSize)
        {
            if (chartSize == 6)
                return _chart6Color;
            if (chartSize == 4)
                return _chart4Color;
            if (chartSize <= 3)
                return _chart3Color;
            return _chart5Color;
        }
    }
}
