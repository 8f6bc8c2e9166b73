using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.MyTicket.Views
{
    /// <summary>
    /// "ThongTinHoaDon": the invoice page of a ticket (WebViewHoaDonViewModel.Url) in a web view.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewHoaDon : ContentPage
    {
        public WebViewHoaDon()
        {
            InitializeComponent();
        }
    }
}
