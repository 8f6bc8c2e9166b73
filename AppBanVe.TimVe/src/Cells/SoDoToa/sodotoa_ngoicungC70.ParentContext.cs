/*
 * Registers a bindable ParentContext property on this cell so an outside object can be bound in,
 * with changes routed to OnParentContextPropertyChanged.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    public partial class sodotoa_ngoicungC70 : ViewCell
	{
        /// <summary>
        /// Default is null, and one-way mode lets values flow only from the binding source into the
        /// cell.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(
            propertyName: "ParentContext",
            returnType: typeof(object),
            declaringType: typeof(object),
            defaultValue: default(object),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnParentContextPropertyChanged);

    }
}
