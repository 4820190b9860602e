/*
 * Holds three settable values, an entity URL, a message id and an eDeepLink, with no logic.
 */
using ELBERO.JALBELIO.Common;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels
{
    public class AppLaunchOptionsViewModel
    {
        public string EntityUrl { get; set; }
        public string MessageId { get; set; }
        public eDeepLink DeepLink { get; set; }
    }
}
