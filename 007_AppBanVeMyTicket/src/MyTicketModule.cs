using Prism.Ioc;
using Prism.Modularity;
using Xamarin.Forms;

namespace AppBanVe.MyTicket
{
    public partial class MyTicketModule:IModule
    {
        /// <summary>
        /// Prism calls this once the module loads; no further setup needed here.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }
    }
}
