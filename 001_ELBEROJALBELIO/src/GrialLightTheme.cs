using Xamarin.Forms;

namespace ELBERO.JALBELIO
{
    /// <summary>
    /// The theme the app's resources are merged with: the colours its pages take by key.
    /// </summary>
    public class GrialLightTheme : ResourceDictionary
    {
        public GrialLightTheme()
        {
            Add("MainWrapperBackgroundColor", Color.FromHex("#F1F1F1"));
        }
    }
}
