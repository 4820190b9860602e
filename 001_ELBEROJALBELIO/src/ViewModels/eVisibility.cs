/*
 * Appearing or disappearing state for view models, with NotSet as zero.
 */
namespace ELBERO.JALBELIO.ViewModels
{
	public enum eVisibility
	{
		NotSet = 0,
	    Appearing,
	    Disappearing
    }
}
