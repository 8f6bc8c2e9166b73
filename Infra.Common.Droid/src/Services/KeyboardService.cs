/*
 * Detects the soft keyboard appearing and disappearing by listening to every global layout pass of
 * the current activity's window and checking whether the input method is accepting text. The last
 * known state and the input manager are static, so all instances share them. The shown and hidden
 * events fire only when that state changes, not on every layout pass.
 */
using System;
using Android.Content;
using Android.Views.InputMethods;
using Android.Views;
using Android.Runtime;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Infra.Common.Services;

namespace Infra.Common.Droid.Services
{
    public class KeyboardService : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener, Infra.Common.Services.IKeyboardService
    {
        #region Static fields
        private static InputMethodManager _inputManager;
        private static bool keyboard_status = false;
        #endregion

        public event EventHandler KeyboardIsShown;
        public event EventHandler KeyboardIsHidden;

        public KeyboardService()
        {
            ((Android.App.Activity)Xamarin.Forms.Forms.Context).Window.DecorView.ViewTreeObserver.AddOnGlobalLayoutListener(this);
            _inputManager = (InputMethodManager)CrossCurrentActivity.Current.Activity.ApplicationContext.GetSystemService(Context.InputMethodService);
        }

        public void OnGlobalLayout()
        {
            // A zero handle means the Java-side object behind the cached manager is gone, so a
            // fresh one is fetched from the current activity.
            if (_inputManager.Handle == IntPtr.Zero)
            {
                _inputManager = (InputMethodManager)CrossCurrentActivity.Current.Activity.ApplicationContext.GetSystemService(Context.InputMethodService);
            }
            if (_inputManager.IsAcceptingText)
            {
                if (!keyboard_status)
                {
                    keyboard_status = true;
                    KeyboardIsShown?.Invoke(this, EventArgs.Empty);
                }
            }
            else if (keyboard_status)
            {
                keyboard_status = false;
                KeyboardIsHidden?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
