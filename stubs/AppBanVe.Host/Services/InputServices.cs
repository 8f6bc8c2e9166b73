// Host stand-in: stands in for the Android device and Xamarin.Forms' Android platform.
// Linux counterparts of Infra.Common.Droid's keyboard, clipboard and logger services. This device has no soft
// keyboard, so the keyboard events never fire and dismissing does nothing.
using System;
using Infra.Common.Services;

namespace AppBanVe.Host.Services
{
    public class ForceKeyboardDismissalService : IForceKeyboardDismissalService
    {
        public void DismissKeyboard()
        {
        }
    }

    public class KeyboardService : IKeyboardService
    {
        public event EventHandler KeyboardIsShown { add { } remove { } }
        public event EventHandler KeyboardIsHidden { add { } remove { } }
    }

    /// <summary>The clipboard: keeps the text copied last.</summary>
    public class ClipboardService : IClipboardService
    {
        public static string Text { get; private set; }

        public void CopyToClipboard(string text)
        {
            Text = text;
            HostPlatform.Output?.Invoke("[host] copied to the clipboard: " + text);
        }
    }

    /// <summary>Logcat: debug and error lines on the standard error stream.</summary>
    public class LoggerService : IMyLogger
    {
        public void WriteDebugLog(string tag, string msg) => Console.Error.WriteLine("D/" + tag + ": " + msg);

        public void WriteErrorLog(string tag, string msg) => Console.Error.WriteLine("E/" + tag + ": " + msg);
    }
}
