/*
 * Border, padding, colour and left or right icon settings are plain, non-bindable properties for a
 * platform renderer to read. Unlike the entry and the editor, this label registers no focus
 * handler.
 */
using Xamarin.Forms;

namespace Infra.Common.Form.Controls
{
    /// <summary>
    /// Label drawn with a rounded border and optional side icons by the platform renderer.
    /// </summary>
    public class RoundBorderLabel : Label
    {
        /// <summary>
        /// Every int setting here is 0 until it is set, so unset icon sizes and paddings read as
        /// zero.
        /// </summary>
        public int ConerRadius { get; set; }
        public int PadingLeft { get; set; }
        public int PadingTop { get; set; }
        public int PadingBottom { get; set; }
        public int PadingRight { get; set; }
        public Color BgrColor { get; set; }
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; }
        public string LeftIcon { get; set; }
        public int LeftIconPading { get; set; }
        public int LeftIconWidth { get; set; }
        public int LeftIconHeight { get; set; }
        public string RightIcon { get; set; }
        public int RightIconPading { get; set; }
        public int RightIconWidth { get; set; }
        public int RightIconHeight { get; set; }
    }
}
