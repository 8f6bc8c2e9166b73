/*
 * OnElementChanged builds the framing background from the element's BgrColor, ConerRadius,
 * BorderWidth and BorderColor. It stretches the image to fill its view and insets it by the
 * element's four paddings. All sizes are converted from dp through DpToPixels.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Infra.Common.Droid.Renderers;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Infra.Common.Form.Controls;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(RoundBorderImage), typeof(RoundBorderImageRenderer))]
namespace Infra.Common.Droid.Renderers
{
    /// <summary>
    /// Frames a RoundBorderImage with a rounded, bordered background built from its properties.
    /// </summary>
    [Obsolete]
    public class RoundBorderImageRenderer : Xamarin.Forms.Platform.Android.ImageRenderer
    {
        /// <summary>
        /// Re-cast on every access. It is null when the Element is not a RoundBorderImage.
        /// </summary>
        RoundBorderImage em => this.Element as RoundBorderImage;
        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Image> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                GradientDrawable gd = new GradientDrawable();
                gd.SetColor(ColorStateList.ValueOf(em.BgrColor.ToAndroid()));
                // The Forms BackgroundColor is set to transparent, which leaves the
                // GradientDrawable as the only visible fill.
                em.BackgroundColor = Xamarin.Forms.Color.Transparent;
                gd.SetCornerRadius(DpToPixels(this.Context, Convert.ToSingle(em.ConerRadius)));
                // Unlike the editor and label renderers, the stroke width here is converted from
                // dp. At density 2, a BorderWidth of 1 gives a 2px stroke.
                gd.SetStroke((int)DpToPixels(this.Context, Convert.ToSingle(em.BorderWidth)), ColorStateList.ValueOf(em.BorderColor.ToAndroid()));
                Control.SetBackgroundDrawable(gd);

                // FitXy stretches the image to the padded area on both axes and does not keep its
                // aspect ratio.
                Control.SetScaleType(ImageView.ScaleType.FitXy);

                // The padding keeps the image inside the border. With a 1dp border and 0 padding,
                // the stroke is drawn under the image's edge.
                Control.SetPadding((int)DpToPixels(this.Context, Convert.ToSingle(em.PadingLeft)), (int)DpToPixels(this.Context, Convert.ToSingle(em.PadingTop)), (int)DpToPixels(this.Context, Convert.ToSingle(em.PadingRight)), (int)DpToPixels(this.Context, Convert.ToSingle(em.PadingBottom)));

                gd = null;
            }
        }

        /// <summary>
        /// Converts dp to pixels by multiplying by the display density. At density 3.0, 4dp becomes
        /// 12f.
        /// </summary>
        private float DpToPixels(Context context, float valueInDp)
        {
            var dpValue = TypedValue.ApplyDimension(ComplexUnitType.Dip, valueInDp, context.Resources.DisplayMetrics);
            return dpValue;
        }
    }

}
