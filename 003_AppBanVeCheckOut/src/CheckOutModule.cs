using Prism.Ioc;
using Prism.Modularity;

namespace AppBanVe.CheckOut {
    public partial class CheckOutModule : IModule {
        /// <summary>
        /// Empty because this module needs no startup work; registrations live elsewhere.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider) {
        }
    }
}
