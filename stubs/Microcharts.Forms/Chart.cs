// Stand-in for Microcharts' Chart and DonutChart: the entries a ChartView shows and how it lays them out.
using System.Collections.Generic;
using System.Linq;

namespace Microcharts
{
    public abstract class Chart
    {
        public IEnumerable<ChartEntry> Entries { get; set; } = Enumerable.Empty<ChartEntry>();

        /// <summary>Space around the drawing, in pixels.</summary>
        public float Margin { get; set; }
    }

    public class DonutChart : Chart
    {
        /// <summary>Size of the hole as a fraction of the radius (0 gives a pie).</summary>
        public float HoleRadius { get; set; }
    }
}
