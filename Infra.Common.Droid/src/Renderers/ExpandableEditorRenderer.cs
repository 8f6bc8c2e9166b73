/*
 * Styles the native editor behind an ExpandableEditor and reports focus to its view model. The
 * background is made transparent and padding is set to 5px sideways and 7px vertically. Whenever
 * the element gains focus, onChatText_Focus is called on a BaseViewModel binding context.
 */
using System;
using Android.Views;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Graphics.Drawables;
using Infra.Common.Droid.Renderers;
using Android.Util;
using Android.Views.InputMethods;
using Android.Text.Method;
using Infra.Common.Form.Controls;
using Infra.Common.ViewModels;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Infra.Common.Controls.ExpandableEditor), typeof(ExpandableEditorRenderer))]
namespace Infra.Common.Droid.Renderers
{
    /// <summary>
    /// Exported for ExpandableEditor.
    /// </summary>
    [Obsolete]
    public class ExpandableEditorRenderer : Xamarin.Forms.Platform.Android.EditorRenderer
    {
        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Editor> e)
        {
            base.OnElementChanged(e);

            this.Control?.SetBackgroundColor(Android.Graphics.Color.Transparent);
            this.Control?.SetPadding(5, 7, 5, 7);
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Matches on the literal property name. Only gaining focus triggers the call; losing
            // focus does nothing.
            if (e.PropertyName == "IsFocused")
            {

                // If the binding context is not a BaseViewModel, the as-cast gives null and the
                // event is ignored.
                var status = Element.BindingContext as BaseViewModel;
                if (status != null)
                {
                    if (Element.IsFocused)
                    {
                        status.onChatText_Focus();
                    }
                }

            }
        }
    }
}
