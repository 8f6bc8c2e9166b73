/*
 * A list cell, built from compiled XAML, that exposes the page's ChiTietTauPageViewModel through
 * the bindable ParentContext property.
 */
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sodotoa_namkhoang4_An22LG : ViewCell
    {
        public sodotoa_namkhoang4_An22LG()
        {
            InitializeComponent();
        }

        public ChiTietTauPageViewModel ParentContext
        {
            // The cast throws if the stored value is of some other type, and returns null when
            // nothing is stored.
            get { return (ChiTietTauPageViewModel)GetValue(ParentContextProperty); }
            set
            {
                SetValue(ParentContextProperty, value);
            }
        }

        static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The check compares references. Only a changed, non-null value is written back
            // through the ParentContext setter, and a null new value is not written back.
            if (newValue != oldValue)
                if (newValue != null)
                    ((sodotoa_namkhoang4_An22LG)bindable).ParentContext = (ChiTietTauPageViewModel)newValue;
        }
    }
}
