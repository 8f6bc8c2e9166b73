/*
 * Adds to this ViewCell a bindable ParentContext property of any object type, with changes
 * reported to OnParentContextPropertyChanged.
 */
using AppBanVe.Common;
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    public partial class sodotoa_namkhoang4_An22L : ViewCell
    {
        /// <summary>
        /// The default is null and binding is one-way, so values flow only from the binding source
        /// into the cell.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
            BindableProperty.Create("ParentContext", typeof(object), typeof(object), null, BindingMode.OneWay, null, new BindableProperty.BindingPropertyChangedDelegate(OnParentContextPropertyChanged));

    }
}
