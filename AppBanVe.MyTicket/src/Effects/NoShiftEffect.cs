/*
 * Routing effect that Xamarin.Forms resolves to the platform effect registered under its
 * identifier.
 */
using Xamarin.Forms;

namespace AppBanVe.MyTicket.Effects
{
    public class NoShiftEffect : RoutingEffect
    {
        public NoShiftEffect() : base("vn.welsavo.fts.fetms.NoShiftEffect") { }
    }
}
