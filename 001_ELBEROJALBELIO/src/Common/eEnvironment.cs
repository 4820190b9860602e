/*
 * Deployment environments. Constants.Environment takes the Live member's description text.
 */
using System.ComponentModel;

namespace ELBERO.JALBELIO.Common
{
	public enum eEnvironment
	{
		[Description("Not Set")]
		NotSet = 0,
		[Description("Development")]
		Dev,
		[Description("QA")]
		QA,
		[Description("Staging")]
		Staging,
		[Description("Live")]
		Live
	}
}
