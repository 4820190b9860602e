/*
 * Contract that returns version text from the platform.
 */
namespace ELBERO.JALBELIO.Interfaces
{
	public interface IPlatformVersionInfo
	{
		string GetVersionInfo();
	}
}
