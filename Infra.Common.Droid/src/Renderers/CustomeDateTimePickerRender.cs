/*
 * Removes the background, margins and padding from every Xamarin.Forms DatePicker. Both the native
 * control and the renderer view itself are changed.
 */
using System;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Infra.Common.Droid.Renderers;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Content;
using Android.Views;

[assembly: ExportRenderer(typeof(DatePicker), typeof(CustomeDateTimePickerRender))]
namespace Infra.Common.Droid.Renderers
{

    [Obsolete]
    internal class CustomeDateTimePickerRender : DatePickerRenderer
    {
        public static void Init()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);
            // The changes are made only when no previous element existed, so re-attaching a new
            // element does not apply them again.
            if (e.OldElement == null)
            {
                Control.Background = null;
                // The margin params are built from the control's current layout params with all
                // margins set to 0. The same object is then given to both the renderer and the
                // control.
                var lyp = new ViewGroup.MarginLayoutParams(Control.LayoutParameters);
                lyp.SetMargins(0, 0, 0, 0);
                this.LayoutParameters = lyp;
                Control.LayoutParameters = lyp;

                Control.SetPadding(0, 0, 0, 0);
                this.SetPadding(0, 0, 0, 0);
            }
        }
    }
}
