/*
 * Registers itself for every Xamarin.Forms Editor. Each editor gets a transparent background,
 * white text, a gray hint and input flagged for no suggestions. It then clears the
 * relative-direction gravity bit and zeroes the padding on whichever side the text is aligned to.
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

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Editor), typeof(SearchEntryRenderer))]
namespace Infra.Common.Droid.Renderers
{
    [Obsolete]
    public class SearchEntryRenderer : Xamarin.Forms.Platform.Android.EditorRenderer
    {
        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Editor> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                GradientDrawable gd = new GradientDrawable();
                gd.SetColor(Android.Graphics.Color.Transparent.ToArgb());
                Control.SetBackgroundDrawable(gd);
                // SetRawInputType writes only the no-suggestions flag as the input type.
                Control.SetRawInputType(Android.Text.InputTypes.TextFlagNoSuggestions);
                Control.SetHintTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Gray));
                Control.SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.White));
                // Clears the RelativeLayoutDirection bit, as CustomEntryRenderer does, so Left and
                // Right can be tested as absolute flags below.
                Control.Gravity = Control.Gravity & ~GravityFlags.RelativeLayoutDirection;
                // HasFlag needs every bit of Left. Left and Right share their axis bit, so
                // FillHorizontal passes both tests and both side paddings become 0, while Center
                // passes neither.
                if (Control.Gravity.HasFlag(GravityFlags.Left))
                {
                    Control.SetPadding(0, Control.PaddingTop, Control.PaddingRight, Control.PaddingBottom);
                }
                if (Control.Gravity.HasFlag(GravityFlags.Right))
                {
                    Control.SetPadding(Control.PaddingLeft, Control.PaddingTop, 0, Control.PaddingBottom);
                }
            }
        }
    }
}
