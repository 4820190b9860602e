/*
 * Routing effect whose platform implementation is resolved by the combined id
 * "Example.UnderlineEffect".
 */
using Xamarin.Forms;

namespace ELBERO.JALBELIO.Views.Common
{
    public class UnderlineEffect : RoutingEffect
    {
        public const string EffectNamespace = "Example";

        public UnderlineEffect() : base(string.Format("{0}.{1}", EffectNamespace, nameof(UnderlineEffect)))
        {
        }
    }
}
