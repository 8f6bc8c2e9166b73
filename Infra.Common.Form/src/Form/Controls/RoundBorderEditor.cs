/*
 * Border, padding, colour and alignment settings are plain CLR properties for a platform renderer
 * to read; they are not bindable and raise no change notification. Gaining focus records the
 * editor in FocusControl.
 */
using Xamarin.Forms;

namespace Infra.Common.Form.Controls
{
    /// <summary>
    /// Editor drawn with a rounded border by the platform renderer.
    /// </summary>
    public class RoundBorderEditor : Editor
    {
        public bool KeepKeyboardShow { get; set; }

        public RoundBorderEditor()
        {
            // Each focus overwrites FocusControl.FocusedObject with this editor; nothing here
            // clears it on unfocus, so it keeps the last focused control.
            Focused += (s, e) => FocusControl.FocusedObject = this;
        }

        public int ConerRadius { get; set; }
        public int PadingLeft { get; set; }
        public int PadingTop { get; set; }
        public int PadingBottom { get; set; }
        public int PadingRight { get; set; }
        public Color BgrColor { get; set; }
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
        public TextAlignment VerticalTextAlignment { get; set; }
    }
}
