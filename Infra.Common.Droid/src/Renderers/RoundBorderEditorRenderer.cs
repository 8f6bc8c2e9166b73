/*
 * Draws a RoundBorderEditor as a rounded, bordered, multi-line text box, using values read from
 * the element. OnElementChanged builds a GradientDrawable from BgrColor, ConerRadius, BorderWidth
 * and BorderColor. It then sets hint color and padding, maps the two Forms text alignments onto
 * one Android gravity, and forces multi-line input without suggestions. DpToPixels converts the
 * element's dp sizes into pixels for the current screen.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics.Drawables;
using Infra.Common.Droid.Renderers;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Infra.Common.Form.Controls;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(RoundBorderEditor), typeof(RoundBorderEditorRenderer))]
namespace Infra.Common.Droid.Renderers
{
    [Obsolete]
    public class RoundBorderEditorRenderer : Xamarin.Forms.Platform.Android.EditorRenderer
    {
        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Editor> e)
        {
            base.OnElementChanged(e);
            // The as-cast gives null for an element that is not a RoundBorderEditor.
            RoundBorderEditor em = Element as RoundBorderEditor;
            if (Control != null)
            {
                GradientDrawable gd = new GradientDrawable();
                gd.SetColor(ColorStateList.ValueOf(em.BgrColor.ToAndroid()));
                // The Forms BackgroundColor is set to transparent, which leaves the
                // GradientDrawable as the only visible fill.
                em.BackgroundColor = Xamarin.Forms.Color.Transparent;
                gd.SetCornerRadius(DpToPixels(this.Context, Convert.ToSingle(em.ConerRadius)));
                // BorderWidth goes to SetStroke as raw pixels, while the corner radius and
                // paddings are converted from dp.
                gd.SetStroke(em.BorderWidth, ColorStateList.ValueOf(em.BorderColor.ToAndroid()));
                Control.SetBackgroundDrawable(gd);

                Control.SetHintTextColor(ColorStateList.ValueOf(em.PlaceholderColor.ToAndroid()));
                // Each of the four paddings is converted from dp separately and truncated to int.
                // For example, 7.5dp at density 1.5 becomes 11.25px, which is truncated to 11.
                Control.SetPadding((int)DpToPixels(this.Context, Convert.ToSingle(em.PadingLeft)), (int)DpToPixels(this.Context, Convert.ToSingle(em.PadingTop)), (int)DpToPixels(this.Context, Convert.ToSingle(em.PadingRight)), (int)DpToPixels(this.Context, Convert.ToSingle(em.PadingBottom)));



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


                // This replaces the input type the base renderer set. The editor becomes
                // multi-line plain text with suggestions turned off.
                Control.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextFlagMultiLine | Android.Text.InputTypes.TextFlagNoSuggestions;
            }
        }

        /// <summary>
        /// Converts dp to pixels by multiplying by the display density. At density 2.0, 8dp becomes
        /// 16f.
        /// </summary>
        private float DpToPixels(Context context, float valueInDp)
        {
            DisplayMetrics metrics = context.Resources.DisplayMetrics;
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, valueInDp, metrics);
        }
    }

}
