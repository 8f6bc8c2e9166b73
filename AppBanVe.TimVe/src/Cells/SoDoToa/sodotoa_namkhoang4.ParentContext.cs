/*
 * Adds a one-way bindable ParentContext property of type object to this view cell, so a binding
 * can supply it an object.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    public partial class sodotoa_namkhoang4 : ViewCell
    {
        /// <summary>
        /// Each change of the bound value invokes OnParentContextPropertyChanged; the default value
        /// is null.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext", typeof(object), typeof(object), default(object), BindingMode.OneWay, null, new BindableProperty.BindingPropertyChangedDelegate(OnParentContextPropertyChanged), null, null, null);

    }
}
