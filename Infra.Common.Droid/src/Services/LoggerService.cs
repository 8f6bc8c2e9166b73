/*
 * Forwards messages to Android's logcat under the given tag, at debug priority for WriteDebugLog
 * and error priority for WriteErrorLog.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Infra.Common.Services;
using Android.Util;

namespace Infra.Common.Droid.Services
{
    public class LoggerService : IMyLogger
    {
        public void WriteDebugLog(string tag, string msg)
        {
         
             Log.Debug(tag, msg); 
        }

        public void WriteErrorLog(string tag, string msg)
        {
            Log.Error(tag, msg);
        }
    }
}
