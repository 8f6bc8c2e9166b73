/*
 * Xamarin.Forms resolves this routing effect to the platform effect registered under this full id.
 */
using Xamarin.Forms;

namespace AppBanVe.VeBoSung.Effects
{
    public class NoShiftEffect : RoutingEffect
    {
        public NoShiftEffect() : base($"vn.fis.fts.fetms.{nameof(NoShiftEffect)}")
        {
        }
    }
}
