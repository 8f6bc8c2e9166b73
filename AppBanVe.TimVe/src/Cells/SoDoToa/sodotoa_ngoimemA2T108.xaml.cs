/*
 * A XAML-compiled ViewCell that carries a ChiTietTauPageViewModel in the ParentContext bindable
 * property, whose change callback writes each new non-null value back through the property setter.
 */
using AppBanVe.TimVe.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sodotoa_ngoimemA2T108 : ViewCell
    {
        public sodotoa_ngoimemA2T108()
        {
            InitializeComponent();
        }

        public ChiTietTauPageViewModel ParentContext
        {
            // The stored value is cast directly, so a value of any other type throws
            // InvalidCastException.
            get { return (ChiTietTauPageViewModel)GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }

        static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Null and reference-equal values are skipped; any other value is set again through
            // the ParentContext setter.
            if (newValue != oldValue && newValue != null)
                (bindable as sodotoa_ngoimemA2T108).ParentContext = (ChiTietTauPageViewModel)newValue;

        }
    }
}
