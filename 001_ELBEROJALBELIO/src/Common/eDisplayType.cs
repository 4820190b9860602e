using System.ComponentModel;

namespace ELBERO.JALBELIO.Common
{
	public enum eDisplayType // Don't remove the ordering as these matches with server data
	{
		/// <summary>
		/// Zero stays NotSet so that missing values never read as All.
		/// </summary>
		[Description("Not Set")]
		NotSet = 0,
		[Description("All")]
		All,
		[Description("Venue")]
		Venue,
		[Description("Date")]
		Date,
		[Description("Designer")]
		Designer,
		[Description("Event")]
		Event
	}
}
