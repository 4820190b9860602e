/*
 * Wraps a date; IsToday compares its day, ignoring time and Kind, with the local date at the
 * moment of reading.
 */
using System;

namespace ELBERO.JALBELIO.Models
{
    public class DateObject
    {
        public DateTime EventsDate { get; set; }
        public bool IsToday
        {
            get { return EventsDate.Date == DateTime.UtcNow.ToLocalTime().Date; }
        }
    }
}
