/*
 * Defines a list cell with a compiled XAML layout that exposes the train detail page's view model
 * through a bindable property stored in ParentContextProperty.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sodotoa_namkhoang4_An22L : ViewCell
    {
        /// <summary>
        /// Both the getter and the setter go through the bindable property store.
        /// </summary>
        public ViewModels.ChiTietTauPageViewModel ParentContext
        {
            get { return (ViewModels.ChiTietTauPageViewModel)GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }
        private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Compares the two objects by reference, and skips the assignment when the new value
            // is null.
            if (newValue != oldValue && newValue != null)
            {
                (bindable as sodotoa_namkhoang4_An22L).ParentContext = (ViewModels.ChiTietTauPageViewModel)newValue;
            }
        }
        public sodotoa_namkhoang4_An22L()
        {
            // Builds the seat map declared in XAML. It must run before any element in it is used.
            InitializeComponent();
        }
    }
}
