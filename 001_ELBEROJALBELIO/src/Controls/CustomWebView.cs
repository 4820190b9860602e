using Xamarin.Forms;

namespace ELBERO.JALBELIO.Controls
{
    /// <summary>
    /// The web view of WebViewPage; platform renderers may treat it apart from plain web views.
    /// </summary>
    public class CustomWebView : WebView
    {
    }
}
