/*
 * Code-behind for a Xamarin.Forms page whose layout comes from its compiled XAML markup.
 */
using AppBanVe.CheckOut.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.CheckOut.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachThongTinNguoiMua : ContentPage
    {
        public DanhSachThongTinNguoiMua()
        {
            // Creates the XAML-declared controls, so this must run before any named element is
            // used.
            InitializeComponent();
        }
    }
}
