/*
 * Hosts the Xamarin.Forms app as the Android launcher activity. OnCreate records the screen size
 * in dp, zeroes a private status-bar height field in the base class by reflection, initializes the
 * popup plugin and Forms, and then loads App. Back presses on a MainTabPage either need a second
 * press within five seconds to exit, or are routed to the top modal page's view model. Launch
 * intents, new intents and activity results are re-raised as public events. While a focused
 * round-border entry or editor wants its keyboard kept, touches are dispatched with CurrentFocus
 * reporting null.
 */
using System;
using System.Reflection;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;

using AppBanVe.Views;

using Infra.Common.Form.Controls;
using Infra.FirebaseNotification.Droid;
using Infra.PhotoCamera.Droid;

using Rg.Plugins.Popup;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace AppBanVe.Droid
{
    [Activity(Label = "Ban Ve", Icon = "@drawable/icon", Theme = "@style/MainTheme", LaunchMode = LaunchMode.SingleTask, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden, ScreenOrientation = ScreenOrientation.Portrait, MainLauncher = true, Exported = true)]
    public class MainActivity : FormsAppCompatActivity, INotifyActivity, ICameraActivity
    {

        /// <summary>
        /// Set in OnCreate, so it holds the most recently created instance of this activity.
        /// </summary>
        internal static MainActivity Instance { get; private set; }
        /// <summary>
        /// Milliseconds of the last back press that showed the exit toast. It starts at 0, so the
        /// first press always shows the toast.
        /// </summary>
        long lastPress;

        public event EventHandler<Intent> OnNewIntentEvent;
        public event EventHandler<ActivityResultEventArgument> OnActivityResultEvent;
        /// <summary>
        /// True only for the duration of a DispatchTouchEvent call, and it makes CurrentFocus
        /// return null.
        /// </summary>
        bool _lieAboutCurrentFocus = false;

        protected override void OnCreate(Bundle savedInstanceState)
        {

            // Dividing pixels by density gives dp. For example, 1920 px at density 3 gives 640.
            App.ScreenHeight = (int)(this.Resources.DisplayMetrics.HeightPixels / this.Resources.DisplayMetrics.Density);
            App.ScreenWidth = (int)(this.Resources.DisplayMetrics.WidthPixels / this.Resources.DisplayMetrics.Density);

            Instance = this;
            FormsAppCompatActivity.TabLayoutResource = AppBanVe.Droid.Resource.Layout.Tabbar;
            FormsAppCompatActivity.ToolbarResource = AppBanVe.Droid.Resource.Layout.Toolbar;

            AndroidInitializer initializer = null;

            // Window.SetStatusBarColor needs API 21 or later, so both the reflection step and the
            // color step are skipped on older versions.
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                // The private field is looked up under two names. If neither exists, field stays
                // null and the ?. below skips the assignment.
                var field = typeof(FormsAppCompatActivity).GetField(
                    "statusBarHeight",
                    BindingFlags.NonPublic | BindingFlags.Instance
                );

                if (field == null)
                {
                    field = typeof(FormsAppCompatActivity).GetField(
                        "_statusBarHeight",
                        BindingFlags.NonPublic | BindingFlags.Instance
                    );
                }

                field?.SetValue(this, 0);
                Window.SetStatusBarColor(Android.Graphics.Color.Rgb(47, 164, 231));
            }
            AppCompatDelegate.CompatVectorFromResourcesEnabled = true;
            Window.AddFlags(WindowManagerFlags.TurnScreenOn);
            // Runs after the toolbar and tab layouts and the status-bar field are set. Popup.Init
            // follows it.
            base.OnCreate(savedInstanceState);
            Popup.Init(this, savedInstanceState);
            // Forms flags take effect only if set before Forms.Init.
            Xamarin.Forms.Forms.SetFlags("UseLegacyRenderers");
            // Built before Forms.Init and handed to App in LoadApplication.
            initializer = new AndroidInitializer(this, savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App(initializer));

            Xamarin.Forms.Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);

            // Sends the launch intent through the same event OnNewIntent uses, so a handler
            // attached by this point treats launch and re-delivery alike.
            OnNewIntentEvent?.Invoke(this, this.Intent);
        }


        public override void OnBackPressed()
        {

            // When the main page is not a MainTabPage, the press is ignored and nothing happens.
            if (App.Current.MainPage is MainTabPage tabPage)
            {

                if (tabPage.CurrentPage.Navigation.ModalStack.Count == 0)
                {

                    // Example: a press at t shows the toast. A press at t+3000 gives 3000, which
                    // is not over 5000, so the app exits. A press at t+6000 shows the toast again
                    // and resets lastPress.
                    long thisTime = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;

                    if ((thisTime - lastPress) > 5000)
                    {
                        Toast.MakeText(this, "Ấn lần nữa để thoát", ToastLength.Short).Show();
                        lastPress = thisTime;
                    }
                    else
                    {
                        base.OnBackPressed();
                    }
                }
                else
                {
                    try
                    {
                        // Takes the top modal page. ChiTietTau and DanhSachTau run their view
                        // model's GoBackCommand instead of the default back handling. Any
                        // exception, such as a null or mistyped BindingContext, falls back to
                        // base.OnBackPressed.
                        var page = tabPage.CurrentPage.Navigation.ModalStack[tabPage.CurrentPage.Navigation.ModalStack.Count - 1];
                        if (page != null)
                        {

                            if (page is AppBanVe.TimVe.Views.ChiTietTau)
                            {
                                (page.BindingContext as AppBanVe.TimVe.ViewModels.ChiTietTauPageViewModel).GoBackCommand.Execute();
                            }
                            else if (page is AppBanVe.TimVe.Views.DanhSachTau)
                            {
                                (page.BindingContext as AppBanVe.TimVe.ViewModels.DanhSachTauPageViewModel).GoBackCommand.Execute();
                            }
                            else
                            {
                                base.OnBackPressed();
                            }
                        }
                        else
                        {
                            base.OnBackPressed();
                        }

                    }
                    catch (Exception)
                    {
                        base.OnBackPressed();
                    }
                }


            }
        }

        protected override void OnNewIntent(Intent intent)
        {
            // Subscribers see the intent before the base class handles it.
            OnNewIntentEvent?.Invoke(this, intent);

            base.OnNewIntent(intent);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // The same permission result is forwarded to both Xamarin.Essentials and
            // Plugin.Permissions before the base handles it.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Base handling runs first. The result is then wrapped into
            // ActivityResultEventArgument for subscribers.
            base.OnActivityResult(requestCode, resultCode, data);
            OnActivityResultEvent?.Invoke(this, new ActivityResultEventArgument
            {
                RequestCode = requestCode,
                ResultCode = resultCode,
                Data = data
            });
        }

        public override void OnTrimMemory([GeneratedEnum] Android.Content.TrimMemory level)
        {
            base.OnTrimMemory(level);
        }

        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            // The focus lie applies only when FocusControl's focused object is one of these two
            // controls and its KeepKeyboardShow is true. Otherwise dispatch is normal.
            if (FocusControl.FocusedObject is RoundBorderEntry)
            {
                if ((FocusControl.FocusedObject as RoundBorderEntry).KeepKeyboardShow)
                {
                    // The flag wraps only this dispatch, so CurrentFocus is null just while the
                    // base class handles the touch.
                    _lieAboutCurrentFocus = true;
                    var result = base.DispatchTouchEvent(ev);
                    _lieAboutCurrentFocus = false;
                    return result;
                }
            }
            else if (FocusControl.FocusedObject is RoundBorderEditor)
            {
                if ((FocusControl.FocusedObject as RoundBorderEditor).KeepKeyboardShow)
                {
                    _lieAboutCurrentFocus = true;
                    var result = base.DispatchTouchEvent(ev);
                    _lieAboutCurrentFocus = false;
                    return result;
                }
            }

            return base.DispatchTouchEvent(ev);
        }

        public override Android.Views.View CurrentFocus
        {
            get
            {
                // Returning null during a flagged dispatch hides the focused view from the base
                // touch handling.
                if (_lieAboutCurrentFocus)
                {
                    Log.WriteLine(LogPriority.Debug, "TEST2", "cancel focus");
                    return null;
                }

                Log.WriteLine(LogPriority.Debug, "TEST2", "continue focus");
                return base.CurrentFocus;
            }
        }
    }
}
