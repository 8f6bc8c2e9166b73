/*
 * Routing effect that Xamarin.Forms resolves to the platform effect registered under the given
 * name.
 */
using Xamarin.Forms;

namespace Infra.Common.Effects
{
    public class NoShiftEffect : RoutingEffect
    {
        public NoShiftEffect() : base("vn.welsavo.garreria.fetms.NoShiftEffect")
        {
        }
    }
}
