using ELBERO.JALBELIO.Models;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels
{
    /// <summary>
    /// One schedule row: the show, its time span as text and the row's colour.
    /// </summary>
    public class IndexViewModel
    {
        public EventItem ScheduleItemLocal { get; set; }

        public string EventTime { get; set; }

        public Color BackgroundColor { get; set; }
    }
}
