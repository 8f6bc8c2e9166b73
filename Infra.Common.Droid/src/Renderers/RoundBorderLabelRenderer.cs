/*
 * Draws a RoundBorderLabel with a rounded, bordered background and optional bitmap icons on its
 * left and right. OnElementChanged first measures the text height, then builds the background from
 * BgrColor, ConerRadius, BorderWidth and BorderColor. It works out an offset called adj from icons
 * taller than the text and moves that amount from bottom padding to top padding. It maps the text
 * alignments onto Android gravity. Last, GetLeftDrawable and GetRightDrawable load the named
 * drawable resources, scale them, and position them by adj and the icon paddings. DpToPixels
 * converts every dp size from the element into pixels.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Infra.Common.Droid.Renderers;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Util;
using Infra.Common.Form.Controls;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(RoundBorderLabel), typeof(RoundBorderLabelRenderer))]
namespace Infra.Common.Droid.Renderers
{
    [Obsolete]
    public class RoundBorderLabelRenderer : Xamarin.Forms.Platform.Android.LabelRenderer
    {
        /// <summary>
        /// The measured pixel height of the label's text, filled by getTextHeight. It feeds the adj
        /// calculation.
        /// </summary>
        int textheight;
        /// <summary>
        /// Re-cast on every access. It is null when the Element is not a RoundBorderLabel.
        /// </summary>
        RoundBorderLabel em => this.Element as RoundBorderLabel;
        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Label> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                // The text is measured before the padding is changed below, so the height includes
                // only the padding the control already had.
                textheight = getTextHeight();

                GradientDrawable gd = new GradientDrawable();
                gd.SetColor(ColorStateList.ValueOf(em.BgrColor.ToAndroid()));
                em.BackgroundColor = Xamarin.Forms.Color.Transparent;
                gd.SetCornerRadius(DpToPixels(this.Context, Convert.ToSingle(em.ConerRadius)));
                // BorderWidth goes to SetStroke as raw pixels, while the radius and paddings are
                // converted from dp.
                gd.SetStroke(em.BorderWidth, ColorStateList.ValueOf(em.BorderColor.ToAndroid()));
                Control.SetBackgroundDrawable(gd);

                // adj is half of how much the taller icon exceeds the text height. For example, at
                // density 2 with textheight 40px, a 30dp left icon (60px) gives d1 = 10 and a 16dp
                // right icon (32px) gives d2 = 0, so adj = 10. That adds 10px to the top padding,
                // takes 10px from the bottom padding, and moves both icons up 10px.
                var adj = 0;
                var d1 = 0;
                var d2 = 0;
                // Integer division floors the half-difference. An excess of 15px gives 7.
                var d1i = (int)DpToPixels(this.Context, Convert.ToSingle(em.LeftIconHeight));
                if (d1i > textheight)
                {
                    d1 = (d1i - textheight) / 2;


                }

                d1i = (int)DpToPixels(this.Context, Convert.ToSingle(em.RightIconHeight));
                if (d1i > textheight)
                {
                    d2 = (d1i - textheight) / 2;

                }

                // Only the larger of the two offsets is used, because one vertical shift applies
                // to the whole label.
                adj = d1 > d2 ? d1 : d2;

                // The horizontal paddings include the icon paddings: PadingLeft + LeftIconPading
                // on the left and PadingRight + RightIconPading on the right. Each sum is added in
                // dp before conversion.
                Control.SetPadding((int)DpToPixels(this.Context, Convert.ToSingle(em.PadingLeft + em.LeftIconPading)), (int)DpToPixels(this.Context, Convert.ToSingle(em.PadingTop)) + adj, (int)DpToPixels(this.Context, Convert.ToSingle(em.PadingRight + em.RightIconPading)), (int)DpToPixels(this.Context, Convert.ToSingle(em.PadingBottom)) - adj);

                // Left is the fallback when HorizontalTextAlignment matches none of the three
                // branches.
                GravityFlags horizontalFlag = GravityFlags.Left;


                if (em.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.Start)
                {
                    horizontalFlag = GravityFlags.Left;
                }
                else if (em.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.Center)
                {
                    horizontalFlag = GravityFlags.CenterHorizontal;
                }
                else if (em.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.End)
                {
                    horizontalFlag = GravityFlags.End;
                }

                if (em.VerticalTextAlignment == Xamarin.Forms.TextAlignment.Start)
                {
                    Control.Gravity = horizontalFlag | GravityFlags.Top;
                }
                else if (em.VerticalTextAlignment == Xamarin.Forms.TextAlignment.Center)
                {
                    // When both axes are centered, the single Center flag is used. Center equals
                    // CenterHorizontal combined with CenterVertical.
                    if (horizontalFlag == GravityFlags.CenterHorizontal)
                        Control.Gravity = GravityFlags.Center;
                    else
                        Control.Gravity = horizontalFlag | GravityFlags.CenterVertical;
                }
                else if (em.VerticalTextAlignment == Xamarin.Forms.TextAlignment.End)
                {
                    Control.Gravity = horizontalFlag | GravityFlags.Bottom;
                }
                else
                {
                    // Any vertical value outside Start, Center and End ignores the horizontal
                    // choice and uses top-left.
                    Control.Gravity = GravityFlags.Left | GravityFlags.Top;
                }


                BitmapDrawable left = null;
                BitmapDrawable right = null;

                // An icon is loaded only when its name is set. A null side stays empty in
                // SetCompoundDrawables.
                if (em.LeftIcon != null)
                {
                    left = GetLeftDrawable(em.LeftIcon, em.LeftIconWidth, em.LeftIconHeight, adj);
                }

                if (em.RightIcon != null)
                {
                    right = GetRightDrawable(em.RightIcon, em.RightIconWidth, em.RightIconHeight, adj);
                }

                // SetCompoundDrawables draws each drawable within its own bounds instead of its
                // intrinsic size. That is why the two helpers call SetBounds themselves.
                Control.SetCompoundDrawables(left, null, right, null);

                left = null;
                right = null;
            }
        }

        /// <summary>
        /// Sets the text size in dip from the element's FontSize, then measures with width at most
        /// 3000px and height unconstrained. It returns the resulting height in pixels, padding
        /// included.
        /// </summary>
        private int getTextHeight()
        {

            Control.SetTextSize(ComplexUnitType.Dip, (float)this.Element.FontSize);


            int widthMeasureSpec = MeasureSpec.MakeMeasureSpec(3000, MeasureSpecMode.AtMost);
            int heightMeasureSpec = MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            Control.Measure(widthMeasureSpec, heightMeasureSpec);
            return Control.MeasuredHeight;

        }

        /// <summary>
        /// Finds a drawable resource by name in the app package and casts it to BitmapDrawable. It
        /// scales the bitmap to width×height dp in pixels. The bounds start LeftIconPading to the
        /// left of the usual spot and are raised by adj. For example, at density 2 with width 20
        /// and LeftIconPading 4, the left edge is -8 and the right edge is 32, so the icon is 40px
        /// wide and shifted 8px left.
        /// </summary>
        private BitmapDrawable GetLeftDrawable(string imageEntryImage, int width, int height, int adj)
        {
            var identifier = this.Resources.GetIdentifier(imageEntryImage, "drawable", Context.PackageName);
            var imageBitmap = ((BitmapDrawable)Android.Support.V4.Content.ContextCompat.GetDrawable(Context, identifier)).Bitmap;

            BitmapDrawable drawable = new BitmapDrawable(this.Resources, Bitmap.CreateScaledBitmap(imageBitmap, (int)DpToPixels(this.Context, Convert.ToSingle(width)), (int)DpToPixels(this.Context, Convert.ToSingle(height)), true));
            drawable.SetBounds(-(int)DpToPixels(this.Context, Convert.ToSingle(em.LeftIconPading)), -adj, (int)DpToPixels(this.Context, Convert.ToSingle(width - em.LeftIconPading)), (int)DpToPixels(this.Context, Convert.ToSingle(height)) - adj);

            return drawable;
        }

        /// <summary>
        /// Loads and scales the icon the same way as GetLeftDrawable. Here the bounds are shifted
        /// right by RightIconPading and also raised by adj. At density 2 with width 20 and
        /// RightIconPading 4, they run from 8 to 48px.
        /// </summary>
        private BitmapDrawable GetRightDrawable(string imageEntryImage, int width, int height, int adj)
        {
            var identifier = this.Resources.GetIdentifier(imageEntryImage, "drawable", this.Context.PackageName);
            var imageBitmap = ((BitmapDrawable)Android.Support.V4.Content.ContextCompat.GetDrawable(Context, identifier)).Bitmap;

            BitmapDrawable drawable = new BitmapDrawable(Resources, Bitmap.CreateScaledBitmap(imageBitmap, (int)DpToPixels(this.Context, Convert.ToSingle(width)), (int)DpToPixels(this.Context, Convert.ToSingle(height)), true));
            drawable.SetBounds((int)DpToPixels(this.Context, Convert.ToSingle(em.RightIconPading)), -adj, (int)DpToPixels(this.Context, Convert.ToSingle(width + em.RightIconPading)), (int)DpToPixels(this.Context, Convert.ToSingle(height)) - adj);

            return drawable;
        }

        /// <summary>
        /// Converts dp to pixels by multiplying by the display density. At density 1.5, 10dp
        /// becomes 15f.
        /// </summary>
        private float DpToPixels(Context context, float valueInDp)
        {
            DisplayMetrics metrics = context.Resources.DisplayMetrics;
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, valueInDp, metrics);
        }
    }

}
