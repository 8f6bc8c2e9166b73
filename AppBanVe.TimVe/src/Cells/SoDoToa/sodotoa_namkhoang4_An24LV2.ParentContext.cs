/*
 * Adds a bindable ParentContext property of type object to this view cell, so a binding can push a
 * value into it.
 */
using AppBanVe.Common;
using AppBanVe.TimVe.Cells.SoDoToa;
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    public partial class sodotoa_namkhoang4_An24LV2 : ViewCell
    {
        /// <summary>
        /// The default value is null and binding flows one way, from source to cell; each change of
        /// value calls OnParentContextPropertyChanged.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
        BindableProperty.Create(nameof(ParentContext), typeof(object), typeof(object), null, BindingMode.OneWay, propertyChanged: OnParentContextPropertyChanged);
    }
}
