/*
 * Share link kinds with lower-case description text. NotSet has no description.
 */
using System.ComponentModel;

namespace ELBERO.JALBELIO.Common
{
	public enum eShareLinkCategory
	{
		NotSet = 0,
		[Description("article")]
		Article = 1,
		[Description("video")]
		Video = 2,
		[Description("photo")]
		Photo = 3
	}
}
