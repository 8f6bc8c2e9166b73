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
            Focused += (s, e) => FocusControl.FocusedObject = this;
        }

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
