using Prism.Ioc;
using Prism.Modularity;

namespace AppBanVe.VeBoSung
{
    public partial class VeBoSungModule : IModule
    {
        /// <summary>
        /// Prism calls this after the module loads; no start-up work runs here.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }
    }
}
