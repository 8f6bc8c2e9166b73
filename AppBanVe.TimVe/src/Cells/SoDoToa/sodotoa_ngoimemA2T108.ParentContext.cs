/*
 * Registers a bindable property on this cell that holds an arbitrary parent context object and
 * reports each change through a callback.
 */
using AppBanVe.TimVe.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppBanVe.TimVe.ViewModels;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    public partial class sodotoa_ngoimemA2T108
    {
        /// <summary>
        /// Object type, null default and one-way binding; every value change invokes
        /// OnParentContextPropertyChanged with the old and new values.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
            BindableProperty.Create(nameof(ParentContext),
                typeof(object), typeof(object), null, BindingMode.OneWay, null,
                 OnParentContextPropertyChanged, null, null, null);
    }
}
