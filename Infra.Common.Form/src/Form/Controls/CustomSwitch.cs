using Xamarin.Forms;

namespace Infra.Common.Form.Controls
{
    /// <summary>
    /// Switch whose track and thumb colours the platform renderer tints.
    /// </summary>
    public class CustomSwitch : Switch
    {
        public Color SwitchOnColor { get; set; }
        public Color SwitchOffColor { get; set; }
        public Color SwitchThumbColor { get; set; }
    }
}
