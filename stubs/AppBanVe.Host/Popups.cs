// Host stand-in: stands in for the Android device and Xamarin.Forms' Android platform.
// Access to Rg.Plugins.Popup's popup stack (drawn above the page, closed by the back key).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppBanVe.Host
{
    static class Popups
    {
        static object Navigation => Type.GetType("Rg.Plugins.Popup.Services.PopupNavigation, Rg.Plugins.Popup")?.GetProperty("Instance")?.GetValue(null);

        public static IReadOnlyList<Page> Stack()
        {
            var nav = Navigation;
            return nav == null ? new Page[0] : (Screen.Prop(nav, "PopupStack") as IEnumerable)?.Cast<Page>().ToList() ?? new List<Page>();
        }

        public static Task Pop()
        {
            var nav = Navigation;
            return (Task)nav.GetType().GetMethod("PopAsync", new[] { typeof(bool) }).Invoke(nav, new object[] { true });
        }
    }
}
