/*
 * A XAML-compiled content page that only loads its markup, with no behavior of its own.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.CheckOut.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongTinHoaDonChiTiet : ContentPage
    {
        public ThongTinHoaDonChiTiet()
        {
            // Builds the controls declared in the page's XAML, so the page would render empty
            // without it.
            InitializeComponent();
        }
    }
}
