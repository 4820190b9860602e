/*
 * Reports whether the device currently has a network connection, as seen by the Connectivity
 * plugin.
 */
using Plugin.Connectivity;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.Common
{
    public static class NetworkConnectivity
    {
        public static bool IsConnected()
        {
            return CrossConnectivity.Current.IsConnected;
        }
    }
}
