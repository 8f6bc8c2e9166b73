/*
 * Xamarin.Forms routing effect, resolved by the fully qualified name passed to base.
 */
using Xamarin.Forms;

namespace AppBanVe.Report.Effects
{
    public class NoShiftEffect : RoutingEffect
    {
        public NoShiftEffect() : base("vn.welsavo.garreria.fetms.NoShiftEffect")
        {

        }
    }
}
