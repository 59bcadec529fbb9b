/*
 * Builds a 7-by-7 month grid of strings. Row 0 holds weekday initials starting on Sunday, and rows
 * 1 to 6 hold day numbers. SetMonth clears the body, finds the weekday of the 1st, and writes 1
 * through the month's length left to right, wrapping to the next row after each Saturday.
 */
using System;

using SQLite;

namespace FenriRo
{
    public class CalendarModel
    {
        public string[] days = new string[] { "S", "M", "T", "W", "T", "F", "S" };
        /// <summary>
        /// Indexed by zero-based month. February is stored as 28, and daysInMonth adds one in leap
        /// years.
        /// </summary>
        public int[] numDays = new int[] { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
        public string[,] calendar = new string[7, 7];

        public CalendarModel()
        {

            // days

            for (int k = 0; k < days.Length; k++)
            {
                calendar[0, k] = days[k];
            }

            // calendar body
            for (int i = 1; i < 7; i++)
            {
                for (int j = 0; j < 7; j++)
                {
                    calendar[i, j] = string.Empty;
                }
            }

        }
        public void SetMonth(int year, int month, int flag)
        {
            // clean calendar

            for (int i = 1; i < 7; i++)
            {
                for (int j = 0; j < 7; j++)
                {
                    calendar[i, j] = string.Empty;
                }
            }

            // month is 1-based for DateTime here, which is why daysInMonth below receives month -
            // 1.
            DateTime firstOfMonth = new DateTime(year, month, 1);
            int cell = (int)firstOfMonth.DayOfWeek;

            // Adds 7 so that cell / 7 starts at row 1, below the header. For a Wednesday start,
            // cell = 10, which is row 1, column 3.
            cell += 7;

            // setup calendar
            int dim = daysInMonth(year, (month - 1));
            // Six body rows fit any month. For example, a 31-day month starting on Saturday starts
            // at cell 6+7=13 and ends at cell 43, which is row 6, column 1.
            for (int j = 0; j < dim; j++)
            {
                calendar[cell / 7, cell % 7] = (j + 1).ToString();
                cell++;
            }
        }
        bool isLeapYear(int year)
        {
            return DateTime.IsLeapYear(year);
        }

        int daysInMonth(int year, int month)
        {
            // A month index outside 0..11 throws IndexOutOfRangeException.
            int dim = numDays[month];
            if (month == 1 && isLeapYear(year))
                dim++;
            return dim;
        }
    }
}
