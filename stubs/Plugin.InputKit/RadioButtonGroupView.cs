// Stand-in for the Plugin.InputKit library (Plugin.InputKit.Shared.Controls.RadioButtonGroupView): our own
// small replacement, written from the app's use.
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    /// <summary>A stack of radio buttons of which at most one is checked.</summary>
    public class RadioButtonGroupView : StackLayout
    {
        internal void Select(RadioButton selected)
        {
            foreach (var child in Children)
                if (child is RadioButton other && other != selected) other.IsChecked = false;
        }
    }
}
