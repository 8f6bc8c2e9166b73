// Stand-in for Rg.Plugins.Popup (PopupNavigation): our own small replacement, written from the app's use.
// A real popup stack kept in a list; the host shows PopupNavigation.Instance.PopupStack's last page.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        /// <summary>The popups shown, the bottom one first and the top one last.</summary>
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
    }

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupStackNavigation();

        public static Task PushAsync(PopupPage page, bool animate = true) => Instance.PushAsync(page, animate);

        public static Task PopAsync(bool animate = true) => Instance.PopAsync(animate);

        sealed class PopupStackNavigation : IPopupNavigation
        {
            readonly List<PopupPage> stack = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack
            {
                get { lock (stack) return stack.ToList().AsReadOnly(); }
            }

            /// <summary>
            /// Nothing is drawn and animate is ignored: the page only joins the list and gets its
            /// appearing event. The library renders it and plays its animation.
            /// </summary>
            public Task PushAsync(PopupPage page, bool animate = true)
            {
                if (page == null) throw new ArgumentNullException(nameof(page));
                lock (stack)
                {
                    if (stack.Contains(page))
                        return Task.FromException(new InvalidOperationException("The page is already in the popup stack."));
                    stack.Add(page);
                }
                // Under the application, so its resources and page events reach the popup.
                if (page.Parent == null) page.Parent = Application.Current;
                page.SendAppearing();
                return Task.CompletedTask;
            }

            /// <summary>
            /// The top page leaves the list and gets its disappearing event at once, with animate
            /// ignored. The library plays the closing animation.
            /// </summary>
            public Task PopAsync(bool animate = true)
            {
                PopupPage page;
                lock (stack)
                {
                    if (stack.Count == 0)
                        return Task.FromException(new InvalidOperationException("No page in the popup stack."));
                    page = stack[stack.Count - 1];
                    stack.RemoveAt(stack.Count - 1);
                }
                Close(page);
                return Task.CompletedTask;
            }

            public Task PopAllAsync(bool animate = true)
            {
                List<PopupPage> pages;
                lock (stack)
                {
                    pages = stack.ToList();
                    stack.Clear();
                }
                for (int i = pages.Count - 1; i >= 0; i--) Close(pages[i]);
                return Task.CompletedTask;
            }

            static void Close(PopupPage page)
            {
                page.SendDisappearing();
                if (page.Parent == Application.Current) page.Parent = null;
            }
        }
    }
}
