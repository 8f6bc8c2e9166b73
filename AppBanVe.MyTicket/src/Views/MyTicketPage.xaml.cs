using Infra.Common.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppBanVe.Common;
using Prism;
using Prism.Ioc;
using AppBanVe.CheckOut.Views;
using Rg.Plugins.Popup.Services;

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

        [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private ChildContentPage cov;
        private void __InitComponentRuntime()
        {
            this.LoadFromXaml(typeof(MyTicketPage));
            cov = this.FindByName<ChildContentPage>("cov");
        }
    }
}
