using Prism.Ioc;
using Prism.Modularity;

namespace AppBanVe.TimVe
{
    public partial class TimVeModule : IModule
    {
        /// <summary>
        /// Prism calls this after registration; the module needs no startup work.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }
        public TimVeModule()
        {
        }
    }
}
