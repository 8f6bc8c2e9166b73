/*
 * Registers a one-way ParentContext bindable property on this cell, defaulting to null, and routes
 * its changes to a handler.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sodotoa_namkhoang6 : ViewCell {
        /// <summary>
        /// Each change of the value calls OnParentContextPropertyChanged with the cell, the old
        /// value and the new value.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
            BindableProperty.Create("ParentContext", typeof(object),
                typeof(object), null, BindingMode.OneWay,
                propertyChanged: OnParentContextPropertyChanged);
    }
}
