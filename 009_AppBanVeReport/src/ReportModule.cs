namespace AppBanVe.Report
{
    public partial class ReportModule : Prism.Modularity.IModule
    {
        /// <summary>
        /// Empty: Prism calls this once after registration; nothing needs resolving here.
        /// </summary>
        public void OnInitialized(Prism.Ioc.IContainerProvider containerProvider)
        {
        }
    }
}
