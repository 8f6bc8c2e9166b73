// Host stand-in: stands in for the Android device and Xamarin.Forms' Android platform.
// What a finger and the back key do on the phone: show / type / tap / pick / back, for the
// console and for tests that drive the app in-process.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using DiagnosticListener = System.Diagnostics.DiagnosticListener;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AppBanVe.Host
{
    public static partial class HostRunner
    {
        /// <summary>Creates the application on the UI thread, starts it as Android's activity does, and waits until it settles: its first page is shown.</summary>
        public static async Task Start(Func<Application> create)
        {
            HostPlatform.Init();
            HttpWatch.Start();
            HostPlatform.AfterWork = Screen.Sync;
            await HostPlatform.Run(() => create().SendStart());
            await Settle();
            Services.AssemblyInfoService.FirstPageShown.TrySetResult(true);
        }

        /// <summary>Waits until the UI thread is idle and no fresh HTTP request is pending (at most maxSeconds).</summary>
        public static async Task Settle(double maxSeconds = 20)
        {
            var sw = Stopwatch.StartNew();
            while (sw.Elapsed.TotalSeconds < maxSeconds)
            {
                await Task.Delay(20);
                if (HostPlatform.Pending == 0 && (DateTime.UtcNow - HostPlatform.LastWork).TotalMilliseconds > 120 && !HttpWatch.Busy) return;
            }
        }

        public static async Task<Screen> Capture()
        {
            await Settle();
            return await HostPlatform.Run(Screen.Capture);
        }

        /// <summary>The current screen as text: open dialogs, then the top popup, modal or current page.</summary>
        public static async Task<string> Show() => (await Capture()).Text;

        /// <summary>Waits until the screen shows the text; throws with the screen when it does not within the time.</summary>
        public static async Task<string> WaitFor(string text, double seconds = 30)
        {
            var sw = Stopwatch.StartNew();
            while (true)
            {
                var screen = await HostPlatform.Run(Screen.Capture);
                if (screen.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0) return screen.Text;
                if (sw.Elapsed.TotalSeconds > seconds) throw new TimeoutException("'" + text + "' not shown; screen:\n" + screen.Text);
                await Task.Delay(50);
            }
        }

        public static Task Tap(string target) => Act(() => TapNow(target));
        public static Task Type(string target, string text) => Act(() => TypeNow(target, text));
        public static Task Pick(string target, int index) => Act(() => PickNow(target, index.ToString(CultureInfo.InvariantCulture)));
        public static Task Pick(string target, string value) => Act(() => PickNow(target, value));
        /// <summary>The keyboard's action key on an entry (Entry.Completed).</summary>
        public static Task Enter(string target) => Act(() => EnterNow(target));
        public static Task Back() => Act(BackNow);

        /// <summary>Answers the top open dialog with the button of that text.</summary>
        public static Task Answer(string button) => Act(() =>
        {
            var d = HostPlatform.Dialogs.LastOrDefault() ?? throw new InvalidOperationException("no dialog is open");
            if (!d.Answer(button)) throw new InvalidOperationException("the dialog has no button '" + button + "': " + d);
        });

        static async Task Act(Action action)
        {
            await Settle();
            await HostPlatform.Run(action);
            await Settle();
        }

        /// <summary>Runs one console command and returns what to print (the screen after it, or why it failed).</summary>
        public static async Task<string> Execute(string line)
        {
            line = (line ?? "").Trim();
            int sp = line.IndexOf(' ');
            string verb = (sp < 0 ? line : line.Substring(0, sp)).ToLowerInvariant(), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            try
            {
                switch (verb)
                {
                    case "": case "show": break;
                    case "tap": await Tap(Unquote(rest)); break;
                    case "type":
                    case "pick":
                        await Settle();
                        await HostPlatform.Run(() =>
                        {
                            var (target, value) = Split(rest, verb == "type" ? (Func<ScreenItem, bool>)IsInput : IsPickable);
                            if (verb == "type") TypeNow(target, value); else PickNow(target, value);
                        });
                        await Settle();
                        break;
                    case "enter": await Enter(Unquote(rest)); break;
                    case "back": await Back(); break;
                    case "wait": return await WaitFor(Unquote(rest));
                    default: return "commands: show | type <name or placeholder> <text> | tap <name or text> | pick <name> <index> | enter <name> | back | wait <text> | quit";
                }
                return await Show();
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                return "?? " + e.Message + "\n" + await Show();
            }
        }

        static string Unquote(string s) => s.Length > 1 && s.StartsWith("\"") && s.EndsWith("\"") ? s.Substring(1, s.Length - 2) : s;

        /// <summary>Splits "target value" where the target may have spaces: a quoted target, else the shortest word prefix naming an element.</summary>
        static (string, string) Split(string rest, Func<ScreenItem, bool> filter)
        {
            if (rest.StartsWith("\""))
            {
                int end = rest.IndexOf('"', 1);
                if (end > 0) return (rest.Substring(1, end - 1), rest.Substring(end + 1).Trim());
            }
            var words = rest.Split(' ');
            var screen = Screen.Capture();
            for (int k = 1; k < words.Length; k++)
            {
                var target = string.Join(" ", words.Take(k));
                if (Find(screen, target, filter, loose: false) != null) return (target, string.Join(" ", words.Skip(k)));
            }
            return (words[0], string.Join(" ", words.Skip(1)));
        }

        static bool Same(string a, string b) => a != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

        /// <summary>Finds an element on the screen: by x:Name, then visible text, then placeholder, then (loose) text containing the target. "list#3" is row 3 of a list, "DatePicker#1" the second date picker.</summary>
        static ScreenItem Find(Screen s, string target, Func<ScreenItem, bool> filter = null, bool loose = true)
        {
            target = target.Replace("\\n", "\n"); // a line break as the screen prints it
            var items = s.Items.Where(filter ?? (_ => true)).ToList();
            int hash = target.LastIndexOf('#');
            if (hash > 0 && int.TryParse(target.Substring(hash + 1), out int row))
            {
                var name = target.Substring(0, hash);
                if (Same(name, "DatePicker") || Same(name, "TimePicker"))
                    return items.Where(i => Same(name, "DatePicker") ? i.Element is DatePicker : i.Element is TimePicker).ElementAtOrDefault(row);
                return items.FirstOrDefault(i => i.IsRow && i.Row == row && Same(i.List.StyleId, name));
            }
            var byScope = ByName(s.Page, target);
            return items.FirstOrDefault(i => Same(i.Name, target))
                ?? items.FirstOrDefault(i => byScope != null && i.Element == byScope)
                ?? items.FirstOrDefault(i => Same(i.Text, target))
                ?? items.FirstOrDefault(i => Same(i.Placeholder, target))
                ?? (loose ? items.FirstOrDefault(i => i.Text?.IndexOf(target, StringComparison.OrdinalIgnoreCase) >= 0)
                    ?? items.FirstOrDefault(i => i.Placeholder?.IndexOf(target, StringComparison.OrdinalIgnoreCase) >= 0) : null);
        }

        static Element ByName(Page page, string name)
        {
            try { return page?.FindByName(name) as Element; }
            catch (InvalidOperationException) { return null; } // a page built in code has no namescope
        }

        static ScreenItem Require(Screen s, string target, Func<ScreenItem, bool> filter = null) =>
            Find(s, target, filter) ?? throw new InvalidOperationException("nothing named or showing '" + target + "' on the screen");

        static bool IsInput(ScreenItem i) => i.Element is InputView || i.Element is DatePicker || i.Element is TimePicker;
        static bool IsPickable(ScreenItem i) => i.Element is Picker || i.Element is DatePicker || i.Element is TimePicker || i.Element is ListView
            || i.Element is View && Screen.Prop(i.Element, "ItemsSource") is IEnumerable;

        static void TapNow(string target)
        {
            var dialog = HostPlatform.Dialogs.LastOrDefault();
            if (dialog != null)
            {
                var button = dialog.Buttons.FirstOrDefault(b => Same(b, target)) ?? throw new InvalidOperationException("a dialog is open; its buttons: " + string.Join(" | ", dialog.Buttons));
                dialog.Answer(button);
                return;
            }
            var it = Require(Screen.Capture(), target);
            if (it.Element is Page tab && tab.Parent is TabbedPage tabs) { tabs.CurrentPage = tab; return; }
            if (it.Element is ToolbarItem ti) { ((IMenuItemController)ti).Activate(); return; }
            for (var e = it.Element; e != null && !(e is Page); e = e.Parent)
            {
                if (e is VisualElement ve && !ve.IsEnabled)
                {
                    // a disabled view takes no touch, as on a phone: the list row under it takes the tap, and so does
                    // the parent of a disabled label; a disabled control outside a row refuses it
                    var row = e.Parent;
                    while (row != null && !(row is Cell) && !(row is Page)) row = row.Parent;
                    if (row is Cell cell && cell.IsEnabled && cell.Parent is ListView list) { TapRow(list, cell); return; }
                    if (e is Label label && label.GestureRecognizers.Count == 0) continue;
                    throw new InvalidOperationException("'" + target + "' is disabled");
                }
                switch (e)
                {
                    case Button b: b.SendPressed(); b.SendReleased(); b.SendClicked(); return;
                    case ImageButton ib: ib.SendPressed(); ib.SendReleased(); ib.SendClicked(); return;
                    case Switch sw: ((IElementController)sw).SetValueFromRenderer(Switch.IsToggledProperty, !sw.IsToggled); return;
                    case CheckBox cb: ((IElementController)cb).SetValueFromRenderer(CheckBox.IsCheckedProperty, !cb.IsChecked); return;
                    case RadioButton rb: ((IElementController)rb).SetValueFromRenderer(RadioButton.IsCheckedProperty, true); return;
                    case InputView _: case Picker _: case DatePicker _: case TimePicker _: Screen.SetFocus((VisualElement)e, true); return;
                    case Cell cell when cell.Parent is ListView lv: TapRow(lv, cell); return;
                }
                var taps = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                if (e is Label l && l.FormattedText != null)
                    taps.AddRange(l.FormattedText.Spans.SelectMany(sp => sp.GestureRecognizers.OfType<TapGestureRecognizer>()));
                if (taps?.Count > 0)
                {
                    foreach (var t in taps) t.SendTapped((View)e);
                    return;
                }
                // a row of a CollectionView-like list: tapping selects it
                if (e.Parent != null && it.List == e.Parent && Screen.Prop(e.Parent, "ItemsSource") is IEnumerable)
                {
                    SelectRow(e.Parent, it.Row, it.RowItem);
                    return;
                }
            }
            throw new InvalidOperationException("'" + target + "' does not react to a tap");
        }

        static void TapRow(ListView lv, Cell cell)
        {
            var index = ((ITemplatedItemsView<Cell>)lv).TemplatedItems.GetGlobalIndexOfItem(cell.BindingContext);
            lv.NotifyRowTapped(index, cell);
        }

        static void SelectRow(Element list, int index, object item)
        {
            switch (list)
            {
                case ListView lv: TapRow(lv, ((ITemplatedItemsView<Cell>)lv).TemplatedItems[index]); return;
                case SelectableItemsView sv: sv.SelectedItem = item; return;
            }
            var type = list.GetType();
            if (type.GetProperty("SelectedIndex")?.CanWrite == true) type.GetProperty("SelectedIndex").SetValue(list, index);
            else if (type.GetProperty("Position")?.CanWrite == true) type.GetProperty("Position").SetValue(list, index);
            else if (type.GetProperty("SelectedItem")?.CanWrite == true) type.GetProperty("SelectedItem").SetValue(list, item);
            else throw new InvalidOperationException(type.Name + " has no selection");
        }

        static void TypeNow(string target, string text)
        {
            var dialog = HostPlatform.Dialogs.LastOrDefault();
            if (dialog != null)
            {
                if (dialog.Kind != "prompt") throw new InvalidOperationException("a dialog is open: " + dialog);
                dialog.Text = text;
                return;
            }
            var it = Require(Screen.Capture(), target, IsInput);
            var ve = (VisualElement)it.Element;
            if (!ve.IsEnabled || ve is InputView iv && iv.IsReadOnly) throw new InvalidOperationException("'" + target + "' does not take input");
            Screen.SetFocus(ve, true);
            switch (ve)
            {
                case DatePicker dp: ((IElementController)dp).SetValueFromRenderer(DatePicker.DateProperty, ParseDate(text)); return;
                case TimePicker tp: ((IElementController)tp).SetValueFromRenderer(TimePicker.TimeProperty, TimeSpan.Parse(text, CultureInfo.InvariantCulture)); return;
                case InputView input:
                    if (input.MaxLength >= 0 && text.Length > input.MaxLength) text = text.Substring(0, input.MaxLength);
                    ((IElementController)input).SetValueFromRenderer(InputView.TextProperty, text);
                    return;
            }
        }

        static DateTime ParseDate(string text) =>
            DateTime.ParseExact(text.Trim(), new[] { "dd/MM/yyyy", "d/M/yyyy", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None);

        static void PickNow(string target, string value)
        {
            var it = Require(Screen.Capture(), target, IsPickable);
            if (it.Element is VisualElement ve && !ve.IsEnabled) throw new InvalidOperationException("'" + target + "' is disabled");
            switch (it.Element)
            {
                case DatePicker _: case TimePicker _: TypeNow(target, value); return;
                case Picker pk:
                    int p = int.Parse(value, CultureInfo.InvariantCulture);
                    if (p < -1 || p >= pk.Items.Count) throw new InvalidOperationException("'" + target + "' has " + pk.Items.Count + " items");
                    ((IElementController)pk).SetValueFromRenderer(Picker.SelectedIndexProperty, p);
                    return;
            }
            int index = int.Parse(value, CultureInfo.InvariantCulture);
            var items = (Screen.Prop(it.Element, "ItemsSource") as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
            if (index < 0 || index >= items.Count) throw new InvalidOperationException("'" + target + "' has " + items.Count + " rows");
            SelectRow(it.Element, index, items[index]);
        }

        static void EnterNow(string target)
        {
            var it = Require(Screen.Capture(), target, i => i.Element is Entry);
            ((Entry)it.Element).SendCompleted();
        }

        /// <summary>
        /// The back key: an open dialog is cancelled; an open popup gets it first; then the
        /// activity's own handling (ActivityBack), else Xamarin.Forms' (BaseBack).
        /// </summary>
        static void BackNow()
        {
            var dialog = HostPlatform.Dialogs.LastOrDefault();
            if (dialog != null) { dialog.Answer(null); return; }
            var popup = Popups.Stack().LastOrDefault();
            if (popup != null)
            {
                if (!popup.SendBackButtonPressed()) Popups.Pop();
                return;
            }
            if (ActivityBack == null) BaseBack();
            else ActivityBack();
        }

        /// <summary>The activity's back handling (MainActivity.OnBackPressed on the phone), which calls BaseBack when it lets the key through.</summary>
        internal static Action ActivityBack;

        /// <summary>Xamarin.Forms' back: the shown page (a navigation page pops itself), else the top modal page closes, else the app leaves the screen.</summary>
        internal static void BaseBack()
        {
            var root = Screen.Root();
            if (root != null && root.SendBackButtonPressed()) return;
            var main = Application.Current?.MainPage;
            if (main != null && main.Navigation.ModalStack.Count > 0) { main.Navigation.PopModalAsync(); return; }
            HostPlatform.QuitRequested = true;
            HostPlatform.Output?.Invoke("[host] back on the first page: the app goes to the background");
        }

        /// <summary>Counts HTTP requests in flight, so that a command waits for the answers the app asked for.</summary>
        sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            static readonly ConcurrentDictionary<object, DateTime> inflight = new ConcurrentDictionary<object, DateTime>();
            static IDisposable subscription;

            public static void Start()
            {
                if (subscription == null) subscription = DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
            }

            // A request open for more than 10 seconds is a long poll (the ticket hub), not an answer awaited.
            public static bool Busy => inflight.Values.Any(t => (DateTime.UtcNow - t).TotalSeconds < 10);

            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe(this);
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                var request = e.Value?.GetType().GetProperty("Request")?.GetValue(e.Value);
                if (request == null) return;
                if (e.Key == "System.Net.Http.HttpRequestOut.Start") inflight[request] = DateTime.UtcNow;
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") inflight.TryRemove(request, out _);
            }

            public void OnCompleted() { }
            public void OnError(Exception error) { }
        }
    }
}
