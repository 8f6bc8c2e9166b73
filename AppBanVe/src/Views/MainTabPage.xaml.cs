using Infra.Common.Views;
using Xamarin.Forms.Xaml;

namespace AppBanVe.Views
{
    /// <summary>
    /// The main tabs: trip search, the booked tickets (tab 1, GoToMyTicketTabEvent), the quick report and the menu.
    /// Each tab gets its view model when navigation creates the page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainTabPage : TabPage
    {
        public MainTabPage()
        {
            InitializeComponent();
        }
    }
}
