/*
 * Contract for a service that closes the running application.
 */
namespace ELBERO.JALBELIO.Interfaces
{
	public interface ICloseApplication
	{
		void CloseApp();
	}
}
