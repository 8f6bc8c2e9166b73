// Host stand-in: stands in for the Android device and Xamarin.Forms' Android platform.
// The screen: which page is shown (top popup, else top modal, else the tab/navigation page's
// current page), the Appearing/Disappearing calls and layout that Android's renderers make, and
// the page drawn as text with the elements a finger could reach.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AppBanVe.Host
{
    /// <summary>One element drawn on the screen.</summary>
    public sealed class ScreenItem
    {
        public Element Element;
        public string Name;
        public string Text;
        public string Placeholder;
        /// <summary>For a list row: the list and the row's index and item.</summary>
        public Element List;
        public int Row = -1;
        public object RowItem;
        public bool IsRow;
    }

    /// <summary>The screen as drawn at one moment: its text and the elements on it.</summary>
    public sealed class Screen
    {
        public static readonly Rectangle Bounds = new Rectangle(0, 0, 360, 640);
        static readonly List<Page> shown = new List<Page>();
        static readonly HashSet<string> syncErrors = new HashSet<string>();
        static readonly ConditionalWeakTable<BindableObject, List<KeyValuePair<object, View>>> rows = new ConditionalWeakTable<BindableObject, List<KeyValuePair<object, View>>>();
        static readonly ConditionalWeakTable<VisualElement, object> focusHooked = new ConditionalWeakTable<VisualElement, object>();
        /// <summary>Called after each sync with the page on top (the host's camera uses it).</summary>
        internal static Action<Page> OnTop;

        public Page Page;
        public readonly List<ScreenItem> Items = new List<ScreenItem>();
        readonly StringBuilder text = new StringBuilder();
        public string Text => text.ToString();
        public override string ToString() => Text;

        /// <summary>Root of what is shown under any popup: the top modal page, else MainPage.</summary>
        public static Page Root()
        {
            var main = Application.Current?.MainPage;
            return main?.Navigation.ModalStack.LastOrDefault() ?? main;
        }

        /// <summary>The page a tab, navigation or flyout page shows inside itself (null for a plain page).</summary>
        public static Page Next(Page p)
        {
#pragma warning disable CS0618
            Page next = p is FlyoutPage f ? (f.IsPresented ? f.Flyout : f.Detail)
                : p is MasterDetailPage m ? (m.IsPresented ? m.Master : m.Detail)
                : (p as IPageContainer<Page>)?.CurrentPage;
#pragma warning restore CS0618
            return next == p ? null : next;
        }

        /// <summary>Descends tab, navigation and flyout pages to the page the user sees.</summary>
        public static Page Leaf(Page p)
        {
            while (p != null && Next(p) != null) p = Next(p);
            return p;
        }

        /// <summary>Pages on screen, outermost first: the root's chain down to its leaf, then open popups.</summary>
        static List<Page> Visible()
        {
            var list = new List<Page>();
            for (var p = Root(); p != null; p = Next(p)) list.Add(p);
            list.AddRange(Popups.Stack());
            return list;
        }

        /// <summary>
        /// Run on the UI thread after each batch of work, as Android's renderers react to changes:
        /// pages that left the screen get Disappearing, pages that came on it get laid out and Appearing.
        /// </summary>
        internal static void Sync()
        {
            if (Application.Current == null) return;
            var now = Visible();
            var gone = shown.Where(p => !now.Contains(p)).Reverse().ToList();
            var come = now.Where(p => !shown.Contains(p)).ToList();
            shown.Clear();
            shown.AddRange(now);
            // each step on its own, as each renderer's call is: a fault in one is reported and the rest go on
            void Step(Action a)
            {
                try { a(); }
                catch (Exception e) { if (syncErrors.Add(e.ToString())) HostPlatform.ReportError(e); }
            }
            Step(() => Realize(Root()));
            foreach (var p in Popups.Stack()) Step(() => Realize(p));
            foreach (var p in gone) Step(p.SendDisappearing);
            foreach (var p in come)
            {
                if (!(p.Parent is Page) && p.Bounds != Bounds) Step(() => p.Layout(Bounds));
                Step(p.SendAppearing);
            }
            var main = Application.Current.MainPage;
            if (main != null && main.Bounds != Bounds) Step(() => main.Layout(Bounds));
            Step(() => OnTop?.Invoke(now.LastOrDefault()));
        }

        public static Screen Capture()
        {
            var s = new Screen();
            var dialogs = HostPlatform.Dialogs;
            foreach (var d in dialogs.Reverse()) s.text.AppendLine("!! " + d);
            var popup = Popups.Stack().LastOrDefault();
            var root = Root();
            if (root == null) { s.text.AppendLine("(no page)"); return s; }
            if (popup == null)
            {
                for (var p = root; p != null; p = Next(p))
                {
                    if (p is TabbedPage tp)
                    {
                        s.text.AppendLine("tabs: " + string.Join(" | ", tp.Children.Select(c => (c == tp.CurrentPage ? "*" : "") + Title(c))));
                        foreach (var c in tp.Children) s.Items.Add(new ScreenItem { Element = c, Name = c.StyleId, Text = Title(c) });
                    }
                    if (p is NavigationPage np && np.Navigation.NavigationStack.Count > 1)
                        s.text.AppendLine("(back: " + string.Join(" > ", np.Navigation.NavigationStack.Select(Title)) + ")");
                }
            }
            s.Page = popup ?? Leaf(root);
            int modals = Application.Current.MainPage.Navigation.ModalStack.Count;
            s.text.AppendLine("== " + (popup != null ? "popup " : modals > 0 ? "modal " : "") + Title(s.Page) + " (" + s.Page.GetType().Name + ")" + (s.Page.IsBusy ? " (busy)" : "") + " ==");
            var lines = new List<string>();
            foreach (var t in s.Page.ToolbarItems)
                s.Add(t, "Toolbar" + Named(t) + " " + Quote(t.Text), t.Text, null, lines, 0);
            s.Walk(s.Page, lines, 0);
            foreach (var l in lines) s.text.AppendLine(l);
            return s;
        }

        static string Title(Page p) => string.IsNullOrEmpty(p.Title) ? p.GetType().Name : p.Title;
        static string Quote(string t) => "\"" + (t ?? "").Replace("\n", "\\n") + "\"";
        static string Named(Element e) => string.IsNullOrEmpty(e.StyleId) ? "" : "[" + e.StyleId + "]";

        static bool Tappable(Element e) => e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any()
            || e is Label l && l.FormattedText?.Spans.Any(sp => sp.GestureRecognizers.OfType<TapGestureRecognizer>().Any()) == true;

        static string LabelText(Label l) => l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(sp => sp.Text)) : l.Text;

        void Add(Element e, string token, string text, string placeholder, List<string> sink, int depth)
        {
            Items.Add(new ScreenItem { Element = e, Name = e.StyleId, Text = text, Placeholder = placeholder });
            if (token != null) sink.Add(new string(' ', depth * 2) + token);
        }

        void Walk(Element e, List<string> sink, int depth)
        {
            if (e is VisualElement ve && !ve.IsVisible) return;
            string name = Named(e), tap = Tappable(e) ? " (tap)" : "", off = e is VisualElement v && !v.IsEnabled ? " (disabled)" : "";
            switch (e)
            {
                case Label l:
                    var lt = LabelText(l);
                    if (!string.IsNullOrWhiteSpace(lt) || tap != "") Add(e, name + Quote(lt) + tap, lt, null, sink, depth);
                    return;
                case Entry en:
                    Add(e, "Entry" + name + " " + Quote(en.Placeholder) + " = " + Quote(en.IsPassword ? new string('*', (en.Text ?? "").Length) : en.Text) + off + (en.IsReadOnly ? " (read-only)" : ""), en.Text, en.Placeholder, sink, depth);
                    return;
                case Editor ed:
                    Add(e, "Editor" + name + " " + Quote(ed.Placeholder) + " = " + Quote(ed.Text) + off, ed.Text, ed.Placeholder, sink, depth);
                    return;
                case Button b:
                    Add(e, "Button" + name + " " + Quote(b.Text) + off, b.Text, null, sink, depth);
                    return;
                case ImageButton ib:
                    Add(e, "ImageButton" + name + " " + ib.Source + off, null, null, sink, depth);
                    return;
                case Image im:
                    if (tap != "" || name != "") Add(e, "Image" + name + " " + im.Source + tap, im.Source?.ToString(), null, sink, depth);
                    return;
                case Switch sw:
                    Add(e, "Switch" + name + (sw.IsToggled ? " on" : " off") + off, null, null, sink, depth);
                    return;
                case CheckBox cb:
                    Add(e, "CheckBox" + name + (cb.IsChecked ? " [x]" : " [ ]") + off, null, null, sink, depth);
                    return;
                case RadioButton rb:
                    Add(e, "Radio" + name + (rb.IsChecked ? " (o) " : " ( ) ") + Quote(rb.Content?.ToString()) + off, rb.Content?.ToString(), null, sink, depth);
                    return;
                case Picker pk:
                    Add(e, "Picker" + name + " " + Quote(pk.Title) + " = " + Quote(pk.SelectedItem == null ? null : pk.ItemDisplayBinding == null ? pk.SelectedItem.ToString() : pk.Items.ElementAtOrDefault(pk.SelectedIndex))
                        + " items: " + string.Join(" | ", pk.Items.Select((x, i) => i + ":" + x)) + off, pk.Title, pk.Title, sink, depth);
                    return;
                case DatePicker dp:
                    Add(e, "DatePicker" + name + " = " + dp.Date.ToString(string.IsNullOrEmpty(dp.Format) ? "dd/MM/yyyy" : dp.Format) + off, null, null, sink, depth);
                    return;
                case TimePicker tpk:
                    Add(e, "TimePicker" + name + " = " + tpk.Time.ToString(@"hh\:mm") + off, null, null, sink, depth);
                    return;
                case ActivityIndicator ai:
                    if (ai.IsRunning) sink.Add(new string(' ', depth * 2) + "(loading)");
                    return;
                case WebView wv:
                    Add(e, "WebView" + name + " " + ((wv.Source as UrlWebViewSource)?.Url ?? (wv.Source as HtmlWebViewSource)?.Html), null, null, sink, depth);
                    return;
                case ListView lv:
                    WalkHeader(lv.Header, lv.HeaderTemplate, lv, sink, depth);
                    var cells = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
                    Add(e, "List" + name + " (" + cells.Count + " rows)", null, null, sink, depth);
                    for (int i = 0; i < cells.Count; i++)
                    {
                        var cell = cells[i];
                        var parts = new List<string>();
                        int first = Items.Count;
                        if (cell is ViewCell vc && vc.View != null) Walk(vc.View, parts, 0);
                        else if (cell is TextCell tc) { parts.Add(Quote(tc.Text)); if (!string.IsNullOrEmpty(tc.Detail)) parts.Add(Quote(tc.Detail)); }
                        Add(cell, new string(' ', depth * 2 + 2) + i + ": " + string.Join(" | ", parts.Select(x => x.Trim())), string.Join(" ", Items.Skip(first).Select(x => x.Text).Where(x => x != null)), null, sink, 0);
                        foreach (var it in Items.Skip(first)) { it.List = lv; it.Row = i; it.RowItem = cell.BindingContext; }
                        Items[Items.Count - 1].IsRow = true;
                    }
                    WalkHeader(lv.Footer, lv.FooterTemplate, lv, sink, depth);
                    return;
            }
            // CollectionView, CarouselView and any other view with ItemsSource + ItemTemplate
            if (e is View && !(e is Layout) && Prop(e, "ItemsSource") is IEnumerable source && Prop(e, "ItemTemplate") is DataTemplate template)
            {
                var items = source.Cast<object>().ToList();
                Add(e, "List" + name + " (" + items.Count + " rows)", null, null, sink, depth);
                for (int i = 0; i < items.Count; i++)
                {
                    var view = RowView((BindableObject)e, items[i], template);
                    if (view == null) continue;
                    var parts = new List<string>();
                    int first = Items.Count;
                    Walk(view, parts, 0);
                    Add(view, new string(' ', depth * 2 + 2) + i + ": " + string.Join(" | ", parts.Select(x => x.Trim())), string.Join(" ", Items.Skip(first).Select(x => x.Text).Where(x => x != null)), null, sink, 0);
                    foreach (var it in Items.Skip(first)) { it.List = e; it.Row = i; it.RowItem = items[i]; }
                    Items[Items.Count - 1].IsRow = true;
                }
                return;
            }
            if (tap != "" || (name != "" && !(e is Layout) && !(e is Page)))
                Add(e, (e is Layout || e is ContentView ? e.GetType().Name : "") + name + tap + off, null, null, sink, depth);
            foreach (var child in ((IElementController)e).LogicalChildren.ToList())
                if (!(child is Page)) Walk(child, sink, tap != "" ? depth + 1 : depth);
        }

        void WalkHeader(object header, DataTemplate template, Element owner, List<string> sink, int depth)
        {
            if (header is View hv) Walk(hv, sink, depth);
            else if (header is string hs) sink.Add(new string(' ', depth * 2) + Quote(hs));
        }

        /// <summary>The row view of an items view, made once per item from its template (or selector) with the item as BindingContext.</summary>
        static View RowView(BindableObject owner, object item, DataTemplate template)
        {
            var list = rows.GetOrCreateValue(owner);
            foreach (var kv in list) if (Equals(kv.Key, item)) return kv.Value;
            var content = template.SelectDataTemplate(item, owner).CreateContent();
            var view = content as View ?? (content as ViewCell)?.View;
            if (view == null) return null;
            view.BindingContext = item;
            view.Parent = owner as Element;
            list.Add(new KeyValuePair<object, View>(item, view));
            return view;
        }

        internal static object Prop(object o, string name) => o.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance)?.GetValue(o);

        /// <summary>
        /// What creating the renderers does on Android: each element on screen becomes
        /// platform-enabled (which lets pages lay out and deliver their dialogs), list rows are
        /// made from their templates, inputs follow focus requests.
        /// </summary>
        static void Realize(Element e)
        {
            if (e == null || e is VisualElement hidden && !hidden.IsVisible && !(e is Page)) return;
            if (e is VisualElement ve)
            {
                if (!ve.IsPlatformEnabled) ve.IsPlatformEnabled = true;
                HookFocus(ve);
            }
            if (e is ListView lv)
            {
                var cells = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
                for (int i = 0; i < cells.Count; i++) if (cells[i] is ViewCell vc) Realize(vc.View);
            }
            else if (e is View && !(e is Layout) && Prop(e, "ItemsSource") is IEnumerable source && Prop(e, "ItemTemplate") is DataTemplate template)
                foreach (var item in source.Cast<object>().ToList()) Realize(RowView((BindableObject)e, item, template));
            foreach (var child in ((IElementController)e).LogicalChildren.ToList()) Realize(child);
        }

        /// <summary>As a renderer does: a focus request from the app moves the focus to the element.</summary>
        static void HookFocus(VisualElement ve)
        {
            if (!(ve is InputView || ve is Picker || ve is DatePicker || ve is TimePicker) || focusHooked.TryGetValue(ve, out _)) return;
            focusHooked.Add(ve, null);
            ve.FocusChangeRequested += (s, a) =>
            {
                SetFocus(ve, a.Focus);
                a.Result = true;
            };
        }

        static VisualElement focused;

        internal static void SetFocus(VisualElement ve, bool focus)
        {
            if (focus && focused != null && focused != ve) SetFocus(focused, false);
            ((IElementController)ve).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, focus);
            focused = focus ? ve : focused == ve ? null : focused;
        }
    }
}
