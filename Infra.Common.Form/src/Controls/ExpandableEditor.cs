/*
 * Editor that re-measures whenever its text changes and never measures against a height constraint
 * above 80; for example, an offered 200 is measured as 80, while 50 passes through unchanged.
 */
using Xamarin.Forms;

namespace Infra.Common.Controls
{
    public class ExpandableEditor : Editor
    {
        readonly double MaxHeight = 80d;

        public ExpandableEditor()
        {
            TextChanged += (sender, e) => InvalidateMeasure();
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            if (heightConstraint > MaxHeight)
                heightConstraint = MaxHeight;

            return base.OnMeasure(widthConstraint, heightConstraint);
        }
    }
}
