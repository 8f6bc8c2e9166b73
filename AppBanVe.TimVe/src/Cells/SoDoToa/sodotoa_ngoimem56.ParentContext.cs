/*
 * Registers a one-way bindable ParentContext property on this view cell and sends value changes to
 * OnParentContextPropertyChanged.
 */
using Xamarin.Forms;

namespace AppBanVe.TimVe.Cells.SoDoToa {
	public partial class sodotoa_ngoimem56 : ViewCell
    {

        /// <summary>
        /// Starts as null; with OneWay binding, values flow only from the binding source into the
        /// cell.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
        BindableProperty.Create(nameof(ParentContext), typeof(object), typeof(object), null,
        BindingMode.OneWay, null, OnParentContextPropertyChanged);
    }
}
