/*
 * A Xamarin.Forms page whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewMenuDanhMuc : ContentPage
    {
        public WebViewMenuDanhMuc()
        {
            // Builds the XAML-defined controls; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
