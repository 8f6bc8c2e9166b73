/*
 * Look-and-feel settings (border, padding, icons, separators, keyboard options) are plain
 * properties for a platform renderer to read. They are not bindable, so changing one raises no
 * property-changed notification. Gaining focus records this entry as FocusControl.FocusedObject,
 * replacing whichever control held it before.
 */
using Xamarin.Forms;

namespace Infra.Common.Form.Controls
{
    /// <summary>
    /// Entry drawn with a rounded border by the platform renderer. KeepKeyboardShow keeps the
    /// soft keyboard open when the entry loses focus.
    /// </summary>
    public class RoundBorderEntry : Entry
    {
        public bool KeepKeyboardShow { get; set; }

        public RoundBorderEntry()
        {
            // Nothing here resets FocusedObject when focus leaves, so it keeps pointing at this
            // entry until another control takes focus.
            Focused += (s, e) => FocusControl.FocusedObject = this;
        }

        public Color BgrColor { get; set; }
        public string RightIcon { get; set; }
        public int RightIconWidth { get; set; }
        public int RightIconHeight { get; set; }
        public int RightIconPading { get; set; }
        public string KeyboardActionText { get; set; }
        /// <summary>
        /// Typed as Prism's DelegateCommand, so only that command type can be assigned, not any
        /// ICommand.
        /// </summary>
        public Prism.Commands.DelegateCommand FinishInputCommand { get; set; }
        /// <summary>
        /// This is a delegate-typed property, not an event: assigning it replaces any handler set
        /// before, and code outside the class can invoke it.
        /// </summary>
        public System.EventHandler FinishInputEvent { get; set; }
        public int NumberOfCharacterSeperate { get; set; }
        public bool ShowTopSeperator { get; set; }
        public int TopSeperatorHeight { get; set; }
        public int TopSeperatorWidth { get; set; }
        public Color TopSeperatorColor { get; set; }
        public bool ShowBottomSeperator { get; set; }
        public int BottomSeperatorHeight { get; set; }
        public int BottomSeperatorWidth { get; set; }
        public Color BottomSeperatorColor { get; set; }

        public int ConerRadius { get; set; }
        public int PadingLeft { get; set; }
        public int PadingTop { get; set; }
        public int PadingBottom { get; set; }
        public int PadingRight { get; set; }
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; }
        public KeyboardTypes KeyboardType { get; set; }
        public KeyboardActions KeyboardAction { get; set; }
        public string LeftIcon { get; set; }
        public int LeftIconWidth { get; set; }
        public int LeftIconHeight { get; set; }
        public int LeftIconPading { get; set; }
    }
}
