// Stand-in for Rg.Plugins.Popup (PopupPage): our own small replacement, written from the app's use.
using Rg.Plugins.Popup.Animations;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    /// <summary>A page shown over the current page; PopupNavigation keeps the stack of them.</summary>
    public class PopupPage : ContentPage
    {
        public bool IsAnimationEnabled { get; set; } = true;

        public MoveAnimation Animation { get; set; }
    }
}
