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
    }
}
