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
            Focused += (s, e) => FocusControl.FocusedObject = this;
        }
    }
}
