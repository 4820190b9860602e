/*
 * Contract with a single call that starts playing a live stream.
 */
namespace ELBERO.JALBELIO.Interfaces
{
	public interface IYouTube
	{
		void PlayLiveStream();
	}
}
