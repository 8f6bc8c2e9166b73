/*
 * Paints a horizontal two-color gradient behind the children of a GradientColorStack.
 * OnElementChanged copies StartColor and EndColor from the element into the renderer's own
 * properties. DispatchDraw reads them on every draw, so a later change on the element is not seen
 * here.
 */
using System;
using Infra.Common.Droid.Renderers;
using Android.Content;
using Xamarin.Forms.Platform.Android;
using Android.Graphics;
using Android.Graphics.Drawables;
using Color = Xamarin.Forms.Color;
using Infra.Common.Form.Controls;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Infra.Common.Form.Controls.GradientColorStack), typeof(GradientColorStackRenderer))]
namespace Infra.Common.Droid.Renderers
{
    [Obsolete]
    public class GradientColorStackRenderer : VisualElementRenderer<Xamarin.Forms.StackLayout>
    {
        Color StartColor { get; set; }
        Color EndColor { get; set; }
        protected override void DispatchDraw(Android.Graphics.Canvas canvas)
        {
            // The gradient runs from x=0 to the view's Width along a horizontal line. Mirror
            // tiling only matters beyond that range.
            LinearGradient gradient = new LinearGradient(0, 0, Width, 0, this.StartColor.ToAndroid(), this.EndColor.ToAndroid(), Android.Graphics.Shader.TileMode.Mirror);
            Paint paint = new Paint() { Dither = true };
            paint.SetShader(gradient);
            // The gradient fills the whole canvas before the base call draws the children, so the
            // children appear on top of it.
            canvas.DrawPaint(paint);
            base.DispatchDraw(canvas);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.StackLayout> e)
        {
            base.OnElementChanged(e);

            // Colors are read only on the first attach of a non-null element.
            if (e.OldElement != null || this.Element == null)
            {
                return;
            }

            // If NewElement is not a GradientColorStack, the null dereference is caught and both
            // colors keep their earlier values.
            try
            {
                var newElement = e.NewElement as GradientColorStack;
                this.StartColor = newElement.StartColor;
                this.EndColor = newElement.EndColor;
            }
            catch (Exception)
            {
            }
        }
    }
}
