/*
 * Gives this seat cell a bindable ParentContext property of type object, whose changes are routed
 * to OnParentContextPropertyChanged.
 */
using AppBanVe.TimVe.ViewModels;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
	public partial class sodotoa_ngoicungbr124 : ViewCell
    {
        /// <summary>
        /// The value starts as null, and the callback fires only when a binding or SetValue
        /// supplies a different value.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
    BindableProperty.Create(
        propertyName: "ParentContext",
        returnType: typeof(object),
        declaringType: typeof(object),
        defaultValue: default(object),
        propertyChanged: OnParentContextPropertyChanged);
    }
}
