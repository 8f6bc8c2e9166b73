// Stand-in for Prism.Forms: the navigation service (real Xamarin.Forms pages pushed, popped and replaced).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Prism.Navigation
{
    /// <summary>
    /// One per page: Page is the page whose view model received this service (null for services resolved outside a
    /// page, which act from the page the user sees). A service whose page has left acts from the page the user sees.
    /// </summary>
    internal sealed class PageNavigationService : INavigationService
    {
        /// <summary>Pages this service is popping, so the handlers of pops made elsewhere leave them alone.</summary>
        private static readonly HashSet<Page> PoppingHere = new HashSet<Page>();

        /// <summary>Navigation pages whose Popped event is watched.</summary>
        private static readonly ConditionalWeakTable<NavigationPage, object> Watched = new ConditionalWeakTable<NavigationPage, object>();

        public Page Page { get; set; }

        private Page Anchor => PageTree.IsAttached(Page) ? Page : PageTree.Current;

        public Task<INavigationResult> NavigateAsync(string name) => NavigateAsync(name, null, null, true);

        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters) => NavigateAsync(name, parameters, null, true);

        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters, bool? useModalNavigation, bool animated)
            => Run("navigate to '" + name + "'", () => Navigate(name, NavigationParametersExtensions.WithMode(parameters, NavigationMode.New), useModalNavigation, animated));

        public Task<INavigationResult> GoBackAsync() => GoBackAsync(null, null, true);

        public Task<INavigationResult> GoBackAsync(INavigationParameters parameters) => GoBackAsync(parameters, null, true);

        public Task<INavigationResult> GoBackAsync(INavigationParameters parameters, bool? useModalNavigation, bool animated)
            => Run("go back", () => GoBack(NavigationParametersExtensions.WithMode(parameters, NavigationMode.Back), useModalNavigation, animated));

        public Task<INavigationResult> SelectTabAsync(string name, INavigationParameters parameters)
            => Run("select tab '" + name + "'", () => SelectTab(name, NavigationParametersExtensions.WithMode(parameters, NavigationMode.New)));

        private static async Task<INavigationResult> Run(string what, Func<Task> action)
        {
            try
            {
                await action();
                // On a device the push or pop ends after its animation: the caller's task is never complete on return.
                await Task.Yield();
                return NavigationResult.Ok;
            }
            catch (Exception ex)
            {
                var detail = ex is InvalidOperationException || ex is KeyNotFoundException ? ex.Message : ex.ToString();
                // In this stub every failed navigation is also written to standard error, with
                // only the message for InvalidOperationException and KeyNotFoundException and the
                // full exception text otherwise; Prism.Forms does not print these failures to the
                // console and only hands the exception back in the result.
                Console.Error.WriteLine("[Prism.Forms stand-in] could not " + what + ": " + detail);
                return new NavigationResult(ex);
            }
        }

        private async Task Navigate(string name, INavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("No page name given.", nameof(name));
            var segments = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray();
            bool replaceMain = name.TrimStart().StartsWith("/") || PageTree.App?.MainPage == null;
            var app = PageTree.App ?? throw new InvalidOperationException("No Application.Current.");

            var leaving = PageTree.Top == null ? new List<Page>() : PageTree.Chain(PageTree.Top).ToList();
            var oldPages = replaceMain ? PageTree.Modals.Reverse().Concat(new[] { app.MainPage }).Where(p => p != null).ToList() : new List<Page>();
            var created = new List<Page>();
            Page anchor = replaceMain ? null : Anchor;

            for (int i = 0; i < segments.Length; i++)
            {
                var page = CreatePage(segments[i]);
                if (page is NavigationPage np && np.CurrentPage == null && i + 1 < segments.Length)
                    await np.PushAsync(CreatePage(segments[++i]), false);
                PageTree.NavigatingTo(PageTree.Tree(page), parameters);
                if (anchor == null)
                    await ReplaceMainPage(app, page);
                else
                    await Push(anchor, page, useModalNavigation, animated);
                created.Add(page);
                anchor = PageTree.Chain(page).Last();
            }

            PageTree.NavigatedFrom(leaving, parameters);
            foreach (var old in oldPages)
                PageTree.Destroy(old);
            foreach (var page in created)
                PageTree.NavigatedTo(PageTree.Tree(page), parameters);
        }

        /// <summary>The page registered under the name, with its view model and those of the pages inside it wired.</summary>
        private static Page CreatePage(string segment)
        {
            var viewType = PrismRuntime.ViewFor(segment)
                ?? throw new KeyNotFoundException("No page is registered for navigation under the name '" + segment + "'.");
            var page = PrismRuntime.CreateView(viewType) as Page
                ?? throw new InvalidOperationException("'" + segment + "' is registered as " + viewType + ", which is not a Page.");
            foreach (var inner in PageTree.Tree(page).Skip(1).ToList())
                if (ViewModelLocator.MayAutowire(inner))
                    ViewModelLocator.Autowire(inner, null);
            if (ViewModelLocator.MayAutowire(page))
                ViewModelLocator.Autowire(page, segment);
            foreach (var np in PageTree.Tree(page).OfType<NavigationPage>())
            {
                if (Watched.TryGetValue(np, out _))
                    continue;
                Watched.Add(np, new object());
                np.Popped += (sender, e) => OnPoppedElsewhere(e.Page, np.CurrentPage);
            }
            return page;
        }

        private static async Task ReplaceMainPage(Application app, Page page)
        {
            var modals = PageTree.Modals.ToList();
            for (int i = modals.Count - 1; i >= 0; i--)
                await PopModal(app, modals[i], false);
            app.MainPage = page;
        }

        private static async Task Push(Page anchor, Page page, bool? useModalNavigation, bool animated)
        {
            var np = useModalNavigation == true ? null : PageTree.NavigationPageOf(anchor);
            if (np != null)
                await np.PushAsync(page, animated);
            else
                await PageTree.App.MainPage.Navigation.PushModalAsync(page, animated);
        }

        private static Task PopModal(Application app, Page modal, bool animated)
            => PopHere(modal, () => app.MainPage.Navigation.PopModalAsync(animated));

        private static async Task PopHere(Page page, Func<Task<Page>> pop)
        {
            lock (PoppingHere)
                PoppingHere.Add(page);
            try
            {
                await pop();
            }
            finally
            {
                lock (PoppingHere)
                    PoppingHere.Remove(page);
            }
        }

        private async Task GoBack(INavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            var anchor = Anchor ?? throw new InvalidOperationException("There is no page to go back from.");
            var np = PageTree.NavigationPageOf(anchor);
            var modals = PageTree.Modals;
            bool inNavigationPage = np != null && np.Navigation.NavigationStack.Count > 1;
            bool popNavigation = inNavigationPage && (useModalNavigation != true || modals.Count == 0);
            if (!popNavigation && modals.Count == 0)
                throw new InvalidOperationException("There is no page to go back to.");

            var leaving = popNavigation ? np.CurrentPage : modals.Last();
            PageTree.NavigatedFrom(PageTree.Chain(leaving), parameters);
            if (popNavigation)
                await PopHere(leaving, () => np.PopAsync(animated));
            else
                await PopModal(PageTree.App, leaving, animated);
            PageTree.NavigatedTo(PageTree.Chain(popNavigation ? np.CurrentPage : PageTree.Top), parameters);
            PageTree.Destroy(leaving);
        }

        private async Task SelectTab(string name, INavigationParameters parameters)
        {
            var tabbed = PageTree.Chain(Anchor).Concat(AncestorsOf(Anchor)).OfType<TabbedPage>().FirstOrDefault()
                ?? throw new InvalidOperationException("The page is not in a tabbed page.");
            var viewType = PrismRuntime.ViewFor(name);
            var tab = tabbed.Children.FirstOrDefault(c => PageTree.Chain(c).Any(p => p.GetType() == viewType || p.GetType().Name == name))
                ?? throw new KeyNotFoundException("The tabbed page has no tab '" + name + "'.");
            if (tabbed.CurrentPage == tab)
                return;
            PageTree.NavigatedFrom(PageTree.Chain(tabbed.CurrentPage), parameters);
            tabbed.CurrentPage = tab;
            PageTree.NavigatedTo(PageTree.Chain(tab), parameters);
            await Task.CompletedTask;
        }

        private static IEnumerable<Page> AncestorsOf(Page page)
        {
            for (var e = page?.Parent; e is Page p; e = e.Parent)
                yield return p;
        }

        /// <summary>A modal page popped without this service (the device's back button).</summary>
        internal static void OnModalPopped(Page modal) => OnPoppedElsewhere(modal, PageTree.Top);

        /// <summary>
        /// A page popped without this service: it is told it was left, the page now shown is navigated to with
        /// NavigationMode.Back, and the popped page is destroyed.
        /// </summary>
        private static void OnPoppedElsewhere(Page popped, Page revealed)
        {
            lock (PoppingHere)
                if (PoppingHere.Contains(popped))
                    return;
            var parameters = NavigationParametersExtensions.WithMode(null, NavigationMode.Back);
            PageTree.NavigatedFrom(PageTree.Chain(popped), parameters);
            if (revealed != null)
                PageTree.NavigatedTo(PageTree.Chain(revealed), parameters);
            PageTree.Destroy(popped);
        }
    }
}
