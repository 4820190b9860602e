/*
 * Extension helpers: JSON conversion through Newtonsoft.Json, short date formats, upper-casing,
 * joining strings into lines, reading enum descriptions, opening the schedule modally, and sorting
 * events.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Reflection;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Views.JALBELIO;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.Common
{
	public static class Extensions
	{
		#region json stuff
		public static string ToSerializeObject(this object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}
		public static T ToDeserializeObject<T>(this string data)
		{
			return JsonConvert.DeserializeObject<T>(data);
		}
		#endregion

		#region DateTime
		public static string DayOfWeek(this DateTime value)
		{
			// "ddd" gives the abbreviated day name in the current culture, such as "Mon".
			// GetDate's "dd" gives a two-digit day, such as "07".
			return value.ToString("ddd");
		}
		public static string GetDate(this DateTime value)
		{
			return value.ToString("dd");
		}
		#endregion

		#region Enum
		public static string ToUpperString<T>(this T value)
		{
			return value.ToString().ToUpper();
		}
		#endregion

		#region List
		public static string Aggregate(this IEnumerable<string> result)
		{
			// Each string is written on its own line, so ["a","b"] gives "a", a line break, "b"
			// and another line break. A null sequence gives null.
			return result?.Aggregate(new StringBuilder(), (sb, a) => sb.AppendLine(string.Join(",", a)), sb => sb.ToString());
		}
		#endregion

		#region Enumeration
		public static string GetDescription(this Enum value)
		{
			var field = value.GetType().GetRuntimeField(value.ToString());
			// Returns null when the value matches no named field, as with an ePage cast from 62.
			return field?.GetCustomAttribute<DescriptionAttribute>().Value;
		}
		#endregion

		#region Navigation
		public static async Task ToSchedulePage(this INavigation navigation)
		{
			// Wrapping the page in a NavigationPage gives the modal its own navigation stack.
			var navPage = new NavigationPage(new SchedulePage());
			await navigation.PushModalAsync(navPage);
		}
		#endregion

		#region Schema

		public static List<EventItem> Ordered(this IEnumerable<EventItem> events)
		{
			// Events are sorted by start date, then start time, then end time, and the result is
			// copied into a new list.
			return events.OrderBy(o => o.TimeStart.Date)
						.ThenBy(t => t.TimeStart.TimeOfDay)
						.ThenBy(t => t.TimeEnd.TimeOfDay)
						.ToList();
		}
		#endregion
	}
}
