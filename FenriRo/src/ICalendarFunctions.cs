/*
 * Contract with a single method that receives a DateTime through SetDate.
 */
using System;

namespace FenriRo
{
    public interface ICalendarFunctions
    {
        void SetDate(DateTime date);
    }
}
