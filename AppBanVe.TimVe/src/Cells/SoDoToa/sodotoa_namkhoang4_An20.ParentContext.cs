/*
 * Adds a ParentContext to this ViewCell for the page view model, plus a one-way bindable property
 * whose changes go to OnParentContextPropertyChanged.
 */
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sodotoa_namkhoang4_An20 : ViewCell
    {
        public ChiTietTauPageViewModel ParentContext { get; set; }

        /// <summary>
        /// Registered as type object with a null default, so a binding may supply any value.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(
          nameof(ParentContext), typeof(object), typeof(object), null, BindingMode.OneWay, propertyChanged: OnParentContextPropertyChanged
          );
    }
}
