// Stand-in for Rg.Plugins.Popup (Popup.Init, called by the Android head): our own small replacement.
namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        /// <summary>Nothing to set up: the popup stack lives in PopupNavigation.Instance.</summary>
        public static void Init(object context, object bundle)
        {
        }
    }
}
