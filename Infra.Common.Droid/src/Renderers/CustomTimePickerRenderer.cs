/*
 * Strips the native background from every Xamarin.Forms TimePicker and removes its padding. Both
 * are done once the base renderer has created the control.
 */
using System;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Infra.Common.Droid.Renderers;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;


[assembly: ExportRenderer(typeof(TimePicker), typeof(CustomTimePickerRenderer))]
namespace Infra.Common.Droid.Renderers
{
    public class CustomTimePickerRenderer : TimePickerRenderer
    {
        /// <summary>
        /// The constructor takes the Android context and hands it to the base renderer unchanged.
        /// </summary>
        public CustomTimePickerRenderer(Context context) : base(context)
        {
        }

        [Obsolete]
        protected override void OnElementChanged(ElementChangedEventArgs<TimePicker> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                // A transparent GradientDrawable replaces the control's native background
                // drawable.
                GradientDrawable gd = new GradientDrawable();
                gd.SetColor(Android.Graphics.Color.Transparent.ToArgb());
                Control.SetBackgroundDrawable(gd);
                Control?.SetPadding(0, 0, 0, 0);
            }
        }
    }
}
