/*
 * Xamarin.Forms page whose layout is defined in XAML and compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.CheckOut.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongTinNguoiMuaChiTiet : ContentPage
    {
        public ThongTinNguoiMuaChiTiet()
        {
            // Builds the XAML-declared controls; it must run before any named element is used.
            InitializeComponent();
        }
    }
}
