// Stand-in for Prism.Forms: Prism.Navigation.TabbedPages (select a tab of the tabbed page holding the service's page).
using System;
using System.Threading.Tasks;

namespace Prism.Navigation.TabbedPages
{
    public static class TabbedNavigationExtensions
    {
        /// <summary>Shows the tab whose page (or the page inside its navigation page) is registered under name or has that type name.</summary>
        public static Task<INavigationResult> SelectTabAsync(this INavigationService navigationService, string name, INavigationParameters parameters = null)
        {
            if (navigationService is PageNavigationService service)
                return service.SelectTabAsync(name, parameters);
            throw new NotSupportedException("SelectTabAsync needs the navigation service given to a view model.");
        }
    }
}
