/*
 * Holds a static ICalendarFunctions that receives dates picked in calendar grids.
 */
namespace FenriRo
{
    public class CalendarHelper
    {
        public static ICalendarFunctions CalendarFunctions { get; set; }
    }
}
