/*
 * Draws a Xamarin.Forms RoundBorderDatePicker on Android as a native date field. The field gets a
 * rounded, stroked background, padding in dp, aligned text and optional bitmap icons on either
 * side. OnElementChanged waits until the native Control exists, then builds a GradientDrawable for
 * the background, widens the padding by each icon's pading value, sets gravity from
 * HorizontalTextAlignment, and attaches icons built by GetLeftDrawable and GetRightDrawable. Every
 * dp size passes through DpToPixels, which scales it by the screen density.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using Infra.Common.Form.Controls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views;

[assembly: ExportRenderer(typeof(RoundBorderDatePicker), typeof(Infra.Common.Droid.Renderers.RoundBorderDatePickerRenderer))]
namespace Infra.Common.Droid.Renderers
{
    /// <summary>
    /// Although marked System.Obsolete, the class is still registered for RoundBorderDatePicker by
    /// the assembly-level ExportRenderer attribute above.
    /// </summary>
    [System.Obsolete]
    public class RoundBorderDatePickerRenderer : DatePickerRenderer
    {
        /// <summary>
        /// The Element cast to the custom picker; it is null when Element is any other DatePicker
        /// type, and OnElementChanged reads it without a check.
        /// </summary>
        RoundBorderDatePicker roundBorderDatePicker { get { return Element as RoundBorderDatePicker; } }
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.DatePicker> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                GradientDrawable gdDefault = new GradientDrawable();
                // The fill comes from BgrColor, and the element's own BackgroundColor is then
                // forced to Transparent, overwriting whatever the page set.
                gdDefault.SetColor(ColorStateList.ValueOf(roundBorderDatePicker.BgrColor.ToAndroid()));
                roundBorderDatePicker.BackgroundColor = Xamarin.Forms.Color.Transparent;
                // The corner radius is given in dp and converted; for example, ConerRadius 8 at
                // density 2.0 becomes 16 px.
                gdDefault.SetCornerRadius(DpToPixels(this.Context, Convert.ToSingle(roundBorderDatePicker.ConerRadius)));
                // BorderWidth goes to SetStroke unconverted, so it counts pixels, unlike the
                // radius and padding.
                gdDefault.SetStroke(roundBorderDatePicker.BorderWidth, ColorStateList.ValueOf(roundBorderDatePicker.BorderColor.ToAndroid()));

                Control.SetBackgroundDrawable(gdDefault);

                // Each side's padding is the dp sum of the element padding and that side's icon
                // pading, truncated to whole pixels; for example, PadingLeft 10 plus
                // LeftIconPading 5 at density 3.0 gives 45 px. Top and bottom ignore the icon
                // values.
                Control.SetPadding((int)DpToPixels(this.Context, Convert.ToSingle(roundBorderDatePicker.PadingLeft + roundBorderDatePicker.LeftIconPading)), (int)DpToPixels(this.Context, Convert.ToSingle(roundBorderDatePicker.PadingTop)),
                    (int)DpToPixels(this.Context, Convert.ToSingle(roundBorderDatePicker.PadingRight + roundBorderDatePicker.RightIconPading)), (int)DpToPixels(this.Context, Convert.ToSingle(roundBorderDatePicker.PadingBottom)));
                // The horizontal and vertical gravity bits are cleared first; the alignment
                // branches below then OR in vertical centering plus the horizontal flag.
                Control.Gravity &= ~GravityFlags.RelativeHorizontalGravityMask;
                Control.Gravity &= ~GravityFlags.VerticalGravityMask;
                if (roundBorderDatePicker.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.Start)
                {
                    Control.Gravity |= GravityFlags.CenterVertical;
                    Control.Gravity |= GravityFlags.Start;
                }
                else if (roundBorderDatePicker.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.Center)
                {
                    Control.Gravity |= GravityFlags.CenterVertical;
                    Control.Gravity |= GravityFlags.Center;
                }
                else if (roundBorderDatePicker.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.End)
                {
                    Control.Gravity |= GravityFlags.CenterVertical;
                    Control.Gravity |= GravityFlags.End;
                }

                BitmapDrawable new_drawableLeft = null;
                BitmapDrawable new_drawableRight = null;
                if (roundBorderDatePicker.LeftIcon != null)
                {
                    new_drawableLeft = GetLeftDrawable(roundBorderDatePicker.LeftIcon, roundBorderDatePicker.LeftIconWidth, roundBorderDatePicker.LeftIconHeight);
                }
                if (roundBorderDatePicker.RightIcon != null)
                {
                    new_drawableRight = GetRightDrawable(roundBorderDatePicker.RightIcon, roundBorderDatePicker.RightIconWidth, roundBorderDatePicker.RightIconHeight);
                }

                // SetCompoundDrawables draws each drawable at its current bounds rather than its
                // intrinsic size, which is why both helpers call SetBounds before returning. A
                // null side stays empty.
                Control.SetCompoundDrawables(new_drawableLeft, null, new_drawableRight, null);

                new_drawableLeft = null;
                new_drawableRight = null;
            }
        }
        /// <summary>
        /// Loads a drawable resource by name from the app package and scales its bitmap to width by
        /// height dp. The name must resolve to a BitmapDrawable, because the result is cast to one.
        /// </summary>
        private BitmapDrawable GetLeftDrawable(string imageEntryImage, int width, int height)
        {
            var resources = this.Resources;
            var resourceId = resources.GetIdentifier(imageEntryImage, "drawable", Context.PackageName);
            var bitmap = ((BitmapDrawable)Android.Support.V4.Content.ContextCompat.GetDrawable(Context, resourceId)).Bitmap;
            var drawable = new BitmapDrawable(resources, Bitmap.CreateScaledBitmap(bitmap, (int)DpToPixels(this.Context,
                Convert.ToSingle(width)), (int)DpToPixels(this.Context, Convert.ToSingle(height)), true));
            // The bounds run from minus the pading to width minus the pading, in dp. For example,
            // width 20 and LeftIconPading 5 give left -5 and right 15, which keeps the 20 dp width
            // but draws the icon 5 dp further left, into the extra left padding added in
            // OnElementChanged.
            drawable.SetBounds(-(int)DpToPixels(Context, Convert.ToSingle(roundBorderDatePicker.LeftIconPading)), 0, (int)DpToPixels(Context, Convert.ToSingle(width - roundBorderDatePicker.LeftIconPading)), (int)DpToPixels(Context, Convert.ToSingle(height)));//left, top, right, bottom
            return drawable;
        }

        private BitmapDrawable GetRightDrawable(string imageEntryImage, int width, int height)
        {
            var resources = this.Resources;
            var resourceId = resources.GetIdentifier(imageEntryImage, "drawable", Context.PackageName);
            var bitmap = ((BitmapDrawable)Android.Support.V4.Content.ContextCompat.GetDrawable(Context, resourceId)).Bitmap;
            var drawable = new BitmapDrawable(resources, Bitmap.CreateScaledBitmap(bitmap, (int)DpToPixels(this.Context,
                Convert.ToSingle(width)), (int)DpToPixels(this.Context, Convert.ToSingle(height)), true));
            drawable.SetBounds((int)DpToPixels(Context, Convert.ToSingle(roundBorderDatePicker.RightIconPading)), 0, (int)DpToPixels(Context, Convert.ToSingle(width + roundBorderDatePicker.RightIconPading)), (int)DpToPixels(Context, Convert.ToSingle(height)));//left, top, right, bottom
            return drawable;
        }

        /// <summary>
        /// Converts dp to pixels using the display density of the given context. Callers cast the
        /// float to int, dropping any fraction; for example, 7 dp at density 1.5 is 10.5 and
        /// becomes 10 px.
        /// </summary>
        private float DpToPixels(Context context, float valueInDp)
        {
            var displayMetrics = context.Resources.DisplayMetrics;
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, valueInDp, displayMetrics);
        }

    }
}
