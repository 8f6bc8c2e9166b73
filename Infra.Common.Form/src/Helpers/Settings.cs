/*
 * Static holders for version strings and a navigation service; BaseViewModel.OnNavigatedTo
 * overwrites NavigationService with the non-null service of each page navigated to.
 */
using Prism.Modularity;
using Prism.Navigation;
using Xamarin.Essentials;
namespace Infra.Common.Helpers
{
    public class Settings
    {
        public static string CurrentVersion { get; set; }
        public static string AppStoreVersion { get; set; }
        public static string UpdateVersionURL { get; set; }

        public static INavigationService NavigationService { get; set; }
        public Settings()
        {
        }
    }
}
