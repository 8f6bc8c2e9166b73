/*
 * Routing effect resolved by its string id to a platform effect.
 */
using Xamarin.Forms;

namespace AppBanVe.CheckOut.Effects
{
    public class NoShiftEffect : RoutingEffect
    {
        public NoShiftEffect() : base("vn.welsavo.fts.fetms.NoShiftEffect")
        {
        }
    }
}
