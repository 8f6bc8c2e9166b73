// Stand-in for Prism.Forms: how the navigation stand-in reads the application's pages and tells pages and view
// models about navigation.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Prism.Navigation
{
    internal static class PageTree
    {
        public static Application App => Application.Current;

        /// <summary>The application's modal stack (bottom first).</summary>
        public static IReadOnlyList<Page> Modals => App?.MainPage?.Navigation.ModalStack ?? (IReadOnlyList<Page>)new Page[0];

        /// <summary>The top modal page, else the main page.</summary>
        public static Page Top => Modals.LastOrDefault() ?? App?.MainPage;

        /// <summary>The page the user sees: the top page, down through navigation, tabbed and flyout pages.</summary>
        public static Page Current => Top == null ? null : Chain(Top).Last();

        private static Page Inner(Page page)
        {
            switch (page)
            {
                case NavigationPage np: return np.CurrentPage;
                case FlyoutPage fp: return fp.Detail;
                case MultiPage<Page> mp: return mp.CurrentPage;
                default: return null;
            }
        }

        /// <summary>The page, then its shown inner page, and so on.</summary>
        public static IEnumerable<Page> Chain(Page page)
        {
            for (var p = page; p != null; p = Inner(p))
                yield return p;
        }

        public static IEnumerable<Page> Children(Page page)
        {
            switch (page)
            {
                case NavigationPage np: return np.Navigation.NavigationStack;
                case FlyoutPage fp: return new[] { fp.Flyout, fp.Detail }.Where(p => p != null);
                case MultiPage<Page> mp: return mp.Children;
                default: return Enumerable.Empty<Page>();
            }
        }

        /// <summary>The page and all pages inside it, each parent before its children; the shown child comes last.</summary>
        public static IEnumerable<Page> Tree(Page page)
        {
            yield return page;
            var inner = Inner(page);
            foreach (var child in Children(page).Where(c => c != inner).Concat(inner == null ? new Page[0] : new[] { inner }).ToList())
                foreach (var p in Tree(child))
                    yield return p;
        }

        /// <summary>The nearest navigation page holding the page (or the page itself), not looking past a modal page.</summary>
        public static NavigationPage NavigationPageOf(Page page)
        {
            for (Element e = page; e is Page p; e = e.Parent)
            {
                if (p is NavigationPage np)
                    return np;
                if (Modals.Contains(p))
                    break;
            }
            return null;
        }

        /// <summary>Whether the page is shown in the application (under the main page or a modal page).</summary>
        public static bool IsAttached(Page page)
        {
            if (page == null || App == null)
                return false;
            Element e = page;
            while (e.Parent is Page parent)
                e = parent;
            return e == App.MainPage || (e is Page root && Modals.Contains(root));
        }

        private static List<object> Targets(IEnumerable<Page> pages)
        {
            var seen = new HashSet<object>(ReferenceComparer.Instance);
            var list = new List<object>();
            foreach (var page in pages)
            {
                if (seen.Add(page))
                    list.Add(page);
                if (page.BindingContext != null && seen.Add(page.BindingContext))
                    list.Add(page.BindingContext);
            }
            return list;
        }

        public static void NavigatingTo(IEnumerable<Page> pages, INavigationParameters parameters)
        {
            foreach (var t in Targets(pages).OfType<INavigationAware>())
                t.OnNavigatingTo(parameters);
        }

        public static void NavigatedTo(IEnumerable<Page> pages, INavigationParameters parameters)
        {
            foreach (var t in Targets(pages).OfType<INavigatedAware>())
                t.OnNavigatedTo(parameters);
        }

        public static void NavigatedFrom(IEnumerable<Page> pages, INavigationParameters parameters)
        {
            foreach (var t in Targets(pages).OfType<INavigatedAware>())
                t.OnNavigatedFrom(parameters);
        }

        /// <summary>Destroys the pages inside first, then the page; each page before its view model.</summary>
        public static void Destroy(Page page)
        {
            foreach (var t in Targets(Tree(page).Reverse()).OfType<IDestructible>())
                t.Destroy();
        }

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
        }
    }
}
