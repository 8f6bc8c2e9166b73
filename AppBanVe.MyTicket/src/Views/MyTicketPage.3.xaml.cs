using Infra.Common.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.MyTicket.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyTicketPage : ChildContentPage
    {
        [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private ChildContentPage cov;
        private void __InitComponentRuntime()
        {
            this.LoadFromXaml(typeof(MyTicketPage));
            cov = this.FindByName<ChildContentPage>("cov");
        }
    }
}
