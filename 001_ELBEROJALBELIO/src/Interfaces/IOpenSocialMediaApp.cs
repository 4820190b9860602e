/*
 * Contract for opening a social post from its post URL.
 */
namespace ELBERO.JALBELIO.Interfaces
{
    public interface IOpenSocialMediaApp
    {
        void OpenApp(string originalPostUrl);
    }
}
