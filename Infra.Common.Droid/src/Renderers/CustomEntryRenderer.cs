/*
 * Gives every Xamarin.Forms Entry in the app a transparent background, black text, absolute
 * horizontal gravity and a thin vertical padding. All of it is applied once in OnElementChanged,
 * after the base renderer has created the native control.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Graphics.Drawables;
using Infra.Common.Droid.Renderers;
using Android.Views;
using Android.Text.Method;
using Android.Views.InputMethods;
using Infra.Common.Form.Controls;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Entry), typeof(CustomEntryRenderer))]
namespace Infra.Common.Droid.Renderers
{
    [Obsolete]
    public class CustomEntryRenderer : Xamarin.Forms.Platform.Android.EntryRenderer
    {
        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                // A GradientDrawable filled with transparent takes the place of the control's
                // native background drawable.
                GradientDrawable gd = new GradientDrawable();
                gd.SetColor(Android.Graphics.Color.Transparent.ToArgb());
                Control.SetBackgroundDrawable(gd);
                // Clears the RelativeLayoutDirection bit from the current gravity, which leaves
                // the absolute horizontal flags in place.
                Control.Gravity = Control.Gravity & ~GravityFlags.RelativeLayoutDirection;
                Control.SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Black));
                // SetPadding takes raw pixels, so these 5px are not scaled by screen density,
                // unlike the DpToPixels paddings in the round-border renderers.
                Control.SetPadding(0, 5, 0, 5);
            }
        }
    }
}
