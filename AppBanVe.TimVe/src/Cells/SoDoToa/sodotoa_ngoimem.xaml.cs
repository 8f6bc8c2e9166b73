/*
 * Code-behind for a XAML-compiled view that loads its markup in the constructor and exposes a
 * bindable ParentContext, through which a ChiTietTauPageViewModel can be handed to the cell from
 * outside.
 */
using Xamarin.Forms;
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sodotoa_ngoimem
    {
        /// <summary>
        /// OneWay keeps the cell from writing back to the screen's data; each change runs
        /// OnParentContextPropertyChanged.
        /// </summary>
        public static readonly Xamarin.Forms.BindableProperty ParentContextProperty = Xamarin.Forms.BindableProperty.Create(nameof(ParentContext), typeof(object), typeof(object), null, defaultBindingMode: Xamarin.Forms.BindingMode.OneWay, propertyChanged: OnParentContextPropertyChanged);

        public ChiTietTauPageViewModel ParentContext
        {
            // The property stores plain object, so a value that isn't a ChiTietTauPageViewModel
            // makes this cast throw InvalidCastException, while null passes through.
            get { return (ChiTietTauPageViewModel)GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }

        static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        public sodotoa_ngoimem()
        {
            // Builds the elements declared in the XAML; named elements stay unset until this runs.
            InitializeComponent();
        }
    }
}
