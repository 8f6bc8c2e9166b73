/*
 * Backs a screen that shows the installed version and the store version read from Settings, and
 * offers one command. Navigation supplies a tracking_url parameter. The command opens that URL
 * through IAssemblyInfoService when it is present, then kills the app process either way.
 */
using Infra.Common.Helpers;
using Infra.Common.Services;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;
using Infra.Common.ViewModels;

namespace Infra.Common.Form.ViewModels
{
    public class UpdateVersionViewModel : BaseViewModel
    {
        private string tracking_url = "";
        public UpdateVersionViewModel(INavigationService navigationService) : base(navigationService)
        {
            // Both versions are read once, at construction. These auto-properties raise no change
            // notifications, so later changes to Settings do not reach the screen.
            OldVersion = Settings.CurrentVersion;
            NewVersion = Settings.AppStoreVersion;
            TaiUngDungCommand = new DelegateCommand(TaiUngDungCommandExecuted);
        }

        public string OldVersion { get; set; }
        public string NewVersion { get; set; }

        public DelegateCommand TaiUngDungCommand { get; }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // If no URL arrives, the command skips the store and only ends the process.
            tracking_url = parameters.GetValue<string>("tracking_url");

            base.OnNavigatedTo(parameters);
        }

        private void TaiUngDungCommandExecuted()
        {
            if (!string.IsNullOrEmpty(tracking_url))
            {
                var asSvc = DependencyService.Get<IAssemblyInfoService>();
                asSvc.OpenAppStore(tracking_url);
            }

            // Runs even when tracking_url is empty, so the command always ends the app process.
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
    }
}
