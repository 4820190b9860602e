/*
 * Appearing or disappearing state, with NotSet as the zero default.
 */
namespace ELBERO.JALBELIO.Common
{
	public enum eVisibility
	{
		NotSet = 0,
		Appearing,
		Disappearing
	}
}
