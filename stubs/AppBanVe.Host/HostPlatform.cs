// Host stand-in: stands in for the Android device and Xamarin.Forms' Android platform.
// Platform services (UI thread, timers, named sizes, device info, system styles) and the
// dialogs that Page.DisplayAlert / DisplayActionSheet / DisplayPromptAsync ask the platform for.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AppBanVe.Host
{
    /// <summary>
    /// Stands in for the phone's platform layer. It starts one background thread that acts as the
    /// UI thread, and on that thread installs Xamarin.Forms' platform services. It also turns every
    /// alert, action sheet and prompt into a HostDialog that stays in Dialogs until Answer
    /// completes the page's task. Run posts work to that thread and returns a task for the result,
    /// and it calls Init itself; a second Init does nothing. The thread's loop counts pending
    /// callbacks and records exceptions in Errors instead of crashing, where an Android app would
    /// crash. It calls AfterWork each time the queue drains.
    /// </summary>
    public static class HostPlatform
    {
        static readonly object gate = new object();
        /// <summary>Owner of the dialog subscriptions: Xamarin.Forms holds it weakly, so it must live as long as the host.</summary>
        static readonly object DialogOwner = new object();
        static UiContext ui;
        static readonly List<HostDialog> dialogs = new List<HostDialog>();
        static readonly List<Exception> errors = new List<Exception>();

        /// <summary>Where the host writes what a phone would show outside the page (errors, opened links).</summary>
        public static Action<string> Output = Console.WriteLine;
        public static readonly List<string> OpenedUris = new List<string>();
        public static bool QuitRequested;
        public static SynchronizationContext MainThread => ui;
        public static bool IsUiThread => ui != null && Thread.CurrentThread == ui.Thread;
        /// <summary>Open dialogs, oldest first; the last one is on top.</summary>
        public static IReadOnlyList<HostDialog> Dialogs { get { lock (gate) return dialogs.ToList(); } }
        /// <summary>Exceptions that escaped to the UI thread (an Android app would crash on them).</summary>
        public static IReadOnlyList<Exception> Errors { get { lock (gate) return errors.ToList(); } }
        internal static int Pending => ui?.Pending ?? 0;
        internal static DateTime LastWork => ui?.LastWork ?? DateTime.MinValue;
        /// <summary>Runs on the UI thread after each batch of work (the screen's layout pass).</summary>
        internal static Action AfterWork;

        public static void Init()
        {
            lock (gate)
            {
                if (ui != null) return;
                ui = new UiContext();
            }
            ui.Send(_ =>
            {
                Device.PlatformServices = new PlatformServices();
                Device.Info = new HostDeviceInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                Ticker.SetDefault(new HostTicker());
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                var owner = DialogOwner;
                MessagingCenter.Subscribe<Page, AlertArguments>(owner, Page.AlertSignalName, (p, a) =>
                    Open(new HostDialog("alert", a.Title, a.Message, new[] { a.Accept, a.Cancel }, b => a.SetResult(b != null && b == a.Accept))));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(owner, Page.ActionSheetSignalName, (p, a) =>
                    Open(new HostDialog("actionsheet", a.Title, null, new[] { a.Destruction }.Concat(a.Buttons ?? new string[0]).Concat(new[] { a.Cancel }), a.SetResult)));
                MessagingCenter.Subscribe<Page, PromptArguments>(owner, Page.PromptSignalName, (p, a) =>
                {
                    HostDialog d = null;
                    d = new HostDialog("prompt", a.Title, a.Message, new[] { a.Accept, a.Cancel }, b => a.SetResult(b == a.Accept ? d.Text : null));
                    d.Text = a.InitialValue;
                    d.Placeholder = a.Placeholder;
                    Open(d);
                });
            }, null);
        }

        static void Open(HostDialog d)
        {
            lock (gate) dialogs.Add(d);
        }

        internal static void Close(HostDialog d)
        {
            lock (gate) dialogs.Remove(d);
        }

        internal static void ReportError(Exception e)
        {
            lock (gate) errors.Add(e);
            Output?.Invoke("[host] unhandled exception on the UI thread: " + e);
        }

        public static void ClearErrors()
        {
            lock (gate) errors.Clear();
        }

        /// <summary>Runs the function on the UI thread and waits for the task it returns.</summary>
        public static Task Run(Func<Task> f) => Run<object>(async () => { await f(); return null; });

        public static Task Run(Action a) => Run<object>(() => { a(); return Task.FromResult<object>(null); });

        public static Task<T> Run<T>(Func<T> f) => Run(() => Task.FromResult(f()));

        public static Task<T> Run<T>(Func<Task<T>> f)
        {
            Init();
            if (IsUiThread) return f();
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            ui.Post(async _ =>
            {
                try { tcs.SetResult(await f()); }
                catch (Exception e) { tcs.SetException(e); }
            }, null);
            return tcs.Task;
        }

        /// <summary>The Android main looper: one thread working through posted callbacks in order.</summary>
        sealed class UiContext : SynchronizationContext
        {
            readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
            int pending;
            public readonly Thread Thread;
            public int Pending => Volatile.Read(ref pending);
            public DateTime LastWork = DateTime.UtcNow;

            public UiContext()
            {
                Thread = new Thread(Loop) { IsBackground = true, Name = "UI (host main thread)" };
                Thread.Start();
            }

            public override SynchronizationContext CreateCopy() => this;

            public override void Post(SendOrPostCallback d, object state)
            {
                Interlocked.Increment(ref pending);
                queue.Add((d, state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == Thread) { d(state); return; }
                ExceptionDispatchInfo error = null;
                using (var done = new ManualResetEventSlim())
                {
                    Post(_ =>
                    {
                        try { d(state); }
                        catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                        finally { done.Set(); }
                    }, null);
                    done.Wait();
                }
                error?.Throw();
            }

            void Loop()
            {
                SetSynchronizationContext(this);
                foreach (var (d, state) in queue.GetConsumingEnumerable())
                {
                    try { d(state); }
                    catch (Exception e) { ReportError(e); }
                    LastWork = DateTime.UtcNow;
                    if (Interlocked.Decrement(ref pending) == 0)
                    {
                        try { AfterWork?.Invoke(); }
                        catch (Exception e) { ReportError(e); }
                    }
                }
            }
        }

        sealed class PlatformServices : IPlatformServices
        {
            static readonly HttpClient http = new HttpClient();

            public bool IsInvokeRequired => !IsUiThread;
            public string RuntimePlatform => Device.Android;
            /// <summary>
            /// The theme is always Light here, whereas Xamarin.Forms on Android reports Dark when
            /// the system's night mode is on.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => ui.Post(_ => action(), null);

            public Ticker CreateTicker() => new HostTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            // Android's sizes in device-independent units.
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    case NamedSize.Subtitle: return 16;
                    case NamedSize.Title: return 24;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                var response = await http.GetAsync(uri, cancellationToken);
                return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync() : null;
            }

            public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStore();

            public void OpenUriAction(Uri uri)
            {
                // On Android the link would start another app through an intent; here nothing
                // opens, and the link is only recorded in OpenedUris and printed through Output.
                lock (gate) OpenedUris.Add(uri.ToString());
                Output?.Invoke("[host] open " + uri);
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => ui.Post(__ =>
                {
                    if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                    else timer.Dispose();
                }, null), null, interval, Timeout.InfiniteTimeSpan);
            }

            public void QuitApplication()
            {
                QuitRequested = true;
                Output?.Invoke("[host] the app asked to quit");
            }

            // No native views here: a view asks for room for its text at Android's default size.
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                string text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text ?? (view as Editor)?.Text ?? "";
                double font = (view as Label)?.FontSize ?? 14;
                double w = Math.Max(text.Length * font * 0.55, view.WidthRequest > 0 ? view.WidthRequest : 20);
                double lines = 1;
                if (!double.IsInfinity(widthConstraint) && widthConstraint > 0 && w > widthConstraint)
                {
                    lines = Math.Ceiling(w / widthConstraint);
                    w = widthConstraint;
                }
                double h = Math.Max(lines * font * 1.3, view.HeightRequest > 0 ? view.HeightRequest : 20);
                if (view is Button || view is Entry || view is Picker || view is DatePicker || view is TimePicker) h = Math.Max(h, 48);
                return new SizeRequest(new Size(w, h), new Size(Math.Min(w, 40), h));
            }
        }

        /// <summary>Drives animations from a frame timer on the UI thread, as Android's choreographer does.</summary>
        sealed class HostTicker : Ticker
        {
            Timer timer;
            protected override void EnableTimer()
            {
                timer = new Timer(_ => ui.Post(__ => SendSignals(), null), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
            }
        }

        /// <summary>A phone of 1080x1920 pixels at density 3 (360x640 device-independent units).</summary>
        sealed class HostDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        /// <summary>The styles behind Device.Styles, sized as Android's text appearances.</summary>
        sealed class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                var d = new ResourceDictionary();
                void Add(string key, double size) => d[key] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = size } } };
                Add(Device.Styles.TitleStyleKey, 24);
                Add(Device.Styles.SubtitleStyleKey, 16);
                Add(Device.Styles.BodyStyleKey, 14);
                Add(Device.Styles.CaptionStyleKey, 12);
                Add(Device.Styles.ListItemTextStyleKey, 16);
                Add(Device.Styles.ListItemDetailTextStyleKey, 14);
                return d;
            }
        }

        /// <summary>The app's private storage: a folder (env APPBANVE_DATA, default under the temp folder).</summary>
        sealed class FolderStore : IIsolatedStorageFile
        {
            static string Root
            {
                get
                {
                    var root = Environment.GetEnvironmentVariable("APPBANVE_DATA") ?? Path.Combine(Path.GetTempPath(), "appbanve-data");
                    Directory.CreateDirectory(root);
                    return root;
                }
            }

            static string P(string path) => Path.Combine(Root, path.TrimStart('/'));
            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(P(path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(P(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(P(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(P(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(new FileStream(P(path), mode, access));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(P(path), mode, access, share));
        }
    }

    /// <summary>An open alert, action sheet or prompt; Answer taps one of its buttons.</summary>
    public sealed class HostDialog
    {
        readonly Action<string> complete;
        public string Kind { get; }
        public string Title { get; }
        public string Message { get; }
        public IReadOnlyList<string> Buttons { get; }
        /// <summary>The text typed into a prompt.</summary>
        public string Text { get; set; }
        public string Placeholder { get; set; }

        internal HostDialog(string kind, string title, string message, IEnumerable<string> buttons, Action<string> complete)
        {
            Kind = kind;
            Title = title;
            Message = message;
            Buttons = buttons.Where(b => !string.IsNullOrEmpty(b)).ToList();
            this.complete = complete;
        }

        /// <summary>Taps the button with this text (null: dismissed with the back key). False when it has no such button.</summary>
        public bool Answer(string button)
        {
            if (button != null && !Buttons.Contains(button)) return false;
            HostPlatform.Close(this);
            complete(button);
            return true;
        }

        public override string ToString()
        {
            var sb = new StringBuilder("[" + Kind + "] " + Title);
            if (!string.IsNullOrEmpty(Message)) sb.Append(" -- " + Message);
            if (Kind == "prompt") sb.Append(" <" + (Placeholder ?? "text") + ": " + Text + ">");
            sb.Append("  buttons: " + string.Join(" | ", Buttons));
            return sb.ToString();
        }
    }
}
