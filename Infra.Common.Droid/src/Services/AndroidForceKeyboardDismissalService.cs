/*
 * Hides the on-screen keyboard for whichever activity is current, using that activity's window
 * token. A current activity must exist.
 */
using Android.Content;
using Android.Views.InputMethods;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Infra.Common.Services;

namespace Infra.Common.Droid.Services
{
    public class AndroidForceKeyboardDismissalService : IForceKeyboardDismissalService
    {
        public void DismissKeyboard()
        {
            var activity = CrossCurrentActivity.Current.Activity;
            var context = activity.ApplicationContext;
            var inputManager = (InputMethodManager)context.GetSystemService(Context.InputMethodService);
            // NotAlways leaves a keyboard on screen if it was shown forcibly.
            inputManager.HideSoftInputFromWindow(activity.Window.DecorView.WindowToken, HideSoftInputFlags.NotAlways);
        }
    }
}
