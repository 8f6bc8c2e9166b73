using Infra.Common.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.MyTicket.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyTicketPage : ChildContentPage
    {
        public MyTicketPage()
        {
            // Builds the layout from compiled XAML; named elements exist only afterwards.
            InitializeComponent();
        }
    }
}
