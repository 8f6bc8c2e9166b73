/*
 * Styles a Xamarin.Forms RoundBorderTimePicker on Android once the native Control exists.
 * OnElementChanged gives it a rounded GradientDrawable background filled with BgrColor and edged
 * with BorderColor, density-scaled padding that leaves room for icons, text gravity taken from
 * HorizontalTextAlignment, and optional left and right bitmap icons. GetLeftDrawable and
 * GetRightDrawable load and size those icons from named drawable resources, and DpToPixels turns
 * every dp setting into screen pixels.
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

[assembly: ExportRenderer(typeof(RoundBorderTimePicker), typeof(Infra.Common.Droid.Renderers.RoundBorderTimePickerRenderer))]
namespace Infra.Common.Droid.Renderers
{
    /// <summary>
    /// The class is still exported for RoundBorderTimePicker by the assembly attribute above,
    /// despite the Obsolete marker.
    /// </summary>
    [System.Obsolete]
    public class RoundBorderTimePickerRenderer : TimePickerRenderer
    {
        /// <summary>
        /// A typed view of Element; it is null for a plain TimePicker, and OnElementChanged reads
        /// it without a check.
        /// </summary>
        RoundBorderTimePicker roundBorderTimePicker { get { return Element as RoundBorderTimePicker; } }
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.TimePicker> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                GradientDrawable gdDefault = new GradientDrawable();
                gdDefault.SetColor(ColorStateList.ValueOf(roundBorderTimePicker.BgrColor.ToAndroid()));
                // Only the GradientDrawable carries the fill, so the Forms BackgroundColor is
                // overwritten with Transparent each time the element changes.
                roundBorderTimePicker.BackgroundColor = Xamarin.Forms.Color.Transparent;
                gdDefault.SetCornerRadius(DpToPixels(this.Context, Convert.ToSingle(roundBorderTimePicker.ConerRadius)));
                // The stroke width is passed as given, in pixels, while the corner radius above is
                // converted from dp.
                gdDefault.SetStroke(roundBorderTimePicker.BorderWidth, ColorStateList.ValueOf(roundBorderTimePicker.BorderColor.ToAndroid()));

                Control.SetBackgroundDrawable(gdDefault);

                // Left and right padding add the icon pading to the plain padding before
                // conversion. For example, PadingRight 8 and RightIconPading 4 at density 2.0 give
                // 24 px, while top and bottom use the plain values only.
                Control.SetPadding((int)DpToPixels(this.Context, Convert.ToSingle(roundBorderTimePicker.PadingLeft + roundBorderTimePicker.LeftIconPading)), (int)DpToPixels(this.Context, Convert.ToSingle(roundBorderTimePicker.PadingTop)),
                    (int)DpToPixels(this.Context, Convert.ToSingle(roundBorderTimePicker.PadingRight + roundBorderTimePicker.RightIconPading)), (int)DpToPixels(this.Context, Convert.ToSingle(roundBorderTimePicker.PadingBottom)));

                Control.Gravity -= GravityFlags.NoGravity;
                Control.Gravity -= GravityFlags.CenterVertical;

                // Each alignment adds CenterVertical and its own horizontal flag; Center on its
                // own already centers the text both ways.
                if (roundBorderTimePicker.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.Start)
                {
                    Control.Gravity |= GravityFlags.CenterVertical;
                    Control.Gravity |= GravityFlags.Start;
                }
                else if (roundBorderTimePicker.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.Center)
                {
                    Control.Gravity |= GravityFlags.CenterVertical;
                    Control.Gravity |= GravityFlags.Center;
                }
                else if (roundBorderTimePicker.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.End)
                {
                    Control.Gravity |= GravityFlags.CenterVertical;
                    Control.Gravity |= GravityFlags.End;
                }

                BitmapDrawable new_drawableLeft = null;
                BitmapDrawable new_drawableRight = null;
                if (roundBorderTimePicker.LeftIcon != null)
                {
                    new_drawableLeft = GetLeftDrawable(roundBorderTimePicker.LeftIcon, roundBorderTimePicker.LeftIconWidth, roundBorderTimePicker.LeftIconHeight);
                }
                if (roundBorderTimePicker.RightIcon != null)
                {
                    new_drawableRight = GetRightDrawable(roundBorderTimePicker.RightIcon, roundBorderTimePicker.RightIconWidth, roundBorderTimePicker.RightIconHeight);
                }

                // Drawables passed here are drawn at their own bounds, so each helper sizes its
                // icon before returning. Sides whose icon name was null stay empty.
                Control.SetCompoundDrawables(new_drawableLeft, null, new_drawableRight, null);

                new_drawableLeft = null;
                new_drawableRight = null;
            }
        }
        /// <summary>
        /// The icon name must match a drawable resource in the app package, and that drawable must
        /// be a BitmapDrawable for the cast to work. The bounds span from -LeftIconPading to width
        /// - LeftIconPading dp; for example, width 20 and pading 4 give -4 to 16.
        /// </summary>
        private BitmapDrawable GetLeftDrawable(string imageEntryImage, int width, int height)
        {
            var resources = this.Resources;
            var resourceId = resources.GetIdentifier(imageEntryImage, "drawable", Context.PackageName);
            var bitmap = ((BitmapDrawable)Android.Support.V4.Content.ContextCompat.GetDrawable(Context, resourceId)).Bitmap;
            var drawable = new BitmapDrawable(resources, Bitmap.CreateScaledBitmap(bitmap, (int)DpToPixels(this.Context,
                Convert.ToSingle(width)), (int)DpToPixels(this.Context, Convert.ToSingle(height)), true));
            drawable.SetBounds(-(int)DpToPixels(Context, Convert.ToSingle(roundBorderTimePicker.LeftIconPading)), 0, (int)DpToPixels(Context, Convert.ToSingle(width - roundBorderTimePicker.LeftIconPading)), (int)DpToPixels(Context, Convert.ToSingle(height)));//left, top, right, bottom
            return drawable;
        }

        /// <summary>
        /// Mirrors GetLeftDrawable, except the bounds start at RightIconPading and end at width
        /// plus it, which pushes the icon right by the pading; for example, width 20 and pading 4
        /// give 4 to 24 dp.
        /// </summary>
        private BitmapDrawable GetRightDrawable(string imageEntryImage, int width, int height)
        {
            var resources = this.Resources;
            var resourceId = resources.GetIdentifier(imageEntryImage, "drawable", Context.PackageName);
            var bitmap = ((BitmapDrawable)Android.Support.V4.Content.ContextCompat.GetDrawable(Context, resourceId)).Bitmap;
            var drawable = new BitmapDrawable(resources, Bitmap.CreateScaledBitmap(bitmap, (int)DpToPixels(this.Context,
                Convert.ToSingle(width)), (int)DpToPixels(this.Context, Convert.ToSingle(height)), true));
            drawable.SetBounds((int)DpToPixels(Context, Convert.ToSingle(roundBorderTimePicker.RightIconPading)), 0, (int)DpToPixels(Context, Convert.ToSingle(width + roundBorderTimePicker.RightIconPading)), (int)DpToPixels(Context, Convert.ToSingle(height)));//left, top, right, bottom
            return drawable;
        }

        /// <summary>
        /// Multiplies dp by the display density; for example, 12 dp at density 2.625 is 31.5, which
        /// callers truncate to 31 px when they cast to int.
        /// </summary>
        private float DpToPixels(Context context, float valueInDp)
        {
            var displayMetrics = context.Resources.DisplayMetrics;
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, valueInDp, displayMetrics);
        }

    }



}
