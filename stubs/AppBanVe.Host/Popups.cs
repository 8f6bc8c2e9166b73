// Host stand-in: stands in for the Android device and Xamarin.Forms' Android platform.
// Rg.Plugins.Popup's popup stack: drawn above the page, closed by the back key.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace AppBanVe.Host
{
    static class Popups
    {
        public static IReadOnlyList<Page> Stack() => PopupNavigation.Instance.PopupStack.ToList();

        public static Task Pop() => PopupNavigation.Instance.PopAsync();
    }
}
