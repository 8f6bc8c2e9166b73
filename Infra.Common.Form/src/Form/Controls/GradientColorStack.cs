/*
 * StackLayout holding start and end colors as plain properties; nothing here uses them.
 */
using Xamarin.Forms;

namespace Infra.Common.Form.Controls
{
    public class GradientColorStack : StackLayout
    {
        public Color StartColor { get; set; }
        public Color EndColor { get; set; }
    }
}
