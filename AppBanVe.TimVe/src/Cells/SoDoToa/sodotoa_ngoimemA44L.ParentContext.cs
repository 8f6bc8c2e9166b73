/*
 * Adds a bindable ParentContext property to this cell; binding sets its value, and changes are
 * passed to OnParentContextPropertyChanged.
 */
using AppBanVe.TimVe.ViewModels;
using Prism;
using Prism.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    public partial class sodotoa_ngoimemA44L : ViewCell
    {
        /// <summary>
        /// Holds any object, starts as null and binds one-way, with no validation callback.
        /// </summary>
        public static readonly
            BindableProperty ParentContextProperty =
            BindableProperty.Create(
                "ParentContext",
                typeof(object),
                typeof(object),
                null,
                BindingMode.OneWay,
                null,
                OnParentContextPropertyChanged);
    }
}
