// Stand-in for Microcharts' ChartEntry: one slice of a chart. A class, so the legend helper's
// changes to Color and Label reach the chart that holds the same entries.
using SkiaSharp;

namespace Microcharts
{
    public class ChartEntry
    {
        public ChartEntry(float value)
        {
            Value = value;
        }

        public float Value { get; }

        public string Label { get; set; }

        /// <summary>The value as text, drawn beside the slice when set.</summary>
        public string ValueLabel { get; set; }

        public SKColor Color { get; set; }
    }
}
