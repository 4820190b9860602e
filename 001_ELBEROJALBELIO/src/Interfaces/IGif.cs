/*
 * Supplies the base URL against which the CommonFunctions loader HTML resolves loading.gif.
 */
namespace ELBERO.JALBELIO.Interfaces
{
	public interface IGif
	{
		string GetGifImageUrl();
	}
}
