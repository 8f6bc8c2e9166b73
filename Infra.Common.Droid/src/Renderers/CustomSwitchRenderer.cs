/*
 * Colors the native Android switch behind a CustomSwitch and keeps the Forms element's IsToggled
 * in step with it. OnElementChanged stores the element in the view field, copies the native
 * checked state into it, paints the track and thumb, and subscribes OnCheckedChange.
 * OnCheckedChange then repeats the sync and repaint on every toggle, and Dispose removes the
 * subscription. When the switch is on, the track uses SwitchOnColor and the thumb uses
 * SwitchThumbColor. When it is off, both use SwitchOffColor.
 */
using System;
using Infra.Common.Droid.Renderers;
using Infra.Common.Form.Controls;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Infra.Common.Form.Controls.CustomSwitch), typeof(CustomSwitchRenderer))]
namespace Infra.Common.Droid.Renderers
{
    [Obsolete]
    public class CustomSwitchRenderer : Xamarin.Forms.Platform.Android.SwitchRenderer
    {
        /// <summary>
        /// Set when the element is first attached and read by OnCheckedChange afterwards. The cast
        /// assumes the Element is a CustomSwitch.
        /// </summary>
        private CustomSwitch view;

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Switch> e)
        {
            base.OnElementChanged(e);

            // Leaves early when an element is being replaced or detached, so setup and
            // subscription happen only on the first attach.
            if (e.OldElement != null || e.NewElement == null)
            {
                return;
            }

            view = (CustomSwitch)Element;
            // The native state wins: the Forms element is made to match the Android control, not
            // the other way round.
            view.IsToggled = Control.Checked;

            if ((int)Android.OS.Build.VERSION.SdkInt >= 16 && Control != null)
            {
                if (Control.Checked)
                {
                    Control.TrackDrawable.SetColorFilter(view.SwitchOnColor.ToAndroid(), Android.Graphics.PorterDuff.Mode.SrcAtop);
                    Control.ThumbDrawable.SetColorFilter(view.SwitchThumbColor.ToAndroid(), Android.Graphics.PorterDuff.Mode.SrcAtop);
                }
                else
                {
                    Control.TrackDrawable.SetColorFilter(view.SwitchOffColor.ToAndroid(), Android.Graphics.PorterDuff.Mode.SrcAtop);
                    Control.ThumbDrawable.SetColorFilter(view.SwitchOffColor.ToAndroid(), Android.Graphics.PorterDuff.Mode.SrcAtop);
                }

                // The subscription is made only inside the SDK check, so on API levels below 16
                // the colors are never updated after the first paint.
                Control.CheckedChange += OnCheckedChange;
            }
        }

        /// <summary>
        /// Runs on every native toggle. It mirrors the initial painting in OnElementChanged, so any
        /// color change must be made in both places.
        /// </summary>
        private void OnCheckedChange(object sender, Android.Widget.CompoundButton.CheckedChangeEventArgs e)
        {
            view.IsToggled = Control.Checked;
            if (Control.Checked)
            {
                Control.TrackDrawable.SetColorFilter(view.SwitchOnColor.ToAndroid(), Android.Graphics.PorterDuff.Mode.SrcAtop);
                Control.ThumbDrawable.SetColorFilter(view.SwitchThumbColor.ToAndroid(), Android.Graphics.PorterDuff.Mode.SrcAtop);
            }
            else
            {
                Control.TrackDrawable.SetColorFilter(view.SwitchOffColor.ToAndroid(), Android.Graphics.PorterDuff.Mode.SrcAtop);
                Control.ThumbDrawable.SetColorFilter(view.SwitchOffColor.ToAndroid(), Android.Graphics.PorterDuff.Mode.SrcAtop);
            }
        }

        protected override void Dispose(bool disposing)
        {
            Control.CheckedChange -= OnCheckedChange;
            base.Dispose(disposing);
        }
    }
}
