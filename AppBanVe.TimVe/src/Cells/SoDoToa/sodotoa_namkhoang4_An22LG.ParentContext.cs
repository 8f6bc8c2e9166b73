/*
 * Registers a Xamarin.Forms bindable ParentContext property of type object for this cell,
 * defaulting to null.
 */
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    public partial class sodotoa_namkhoang4_An22LG
    {
        /// <summary>
        /// Each change of the value invokes OnParentContextPropertyChanged.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
            BindableProperty.Create(nameof(ParentContext), typeof(object), typeof(object), null,
                propertyChanged: OnParentContextPropertyChanged);
    }
}
