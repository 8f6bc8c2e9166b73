/*
 * Copies text to the Android clipboard as a plain-text clip, replacing whatever clip was there.
 */
using Android.Content;
using Xamarin.Forms;
using Infra.Common.Services;

namespace Infra.Common.Droid.Services
{
    public class ClipboardService : IClipboardService
    {
        public void ChangeStatusBar()
        {
        }

        public void CopyToClipboard(string text)
        {
            var clipboardManager = (ClipboardManager)Forms.Context.GetSystemService(Context.ClipboardService);
            // The first argument is only the clip's descriptive label; the copied content is the
            // text.
            var clipData = ClipData.NewPlainText("Android Clipboard", text);
            clipboardManager.PrimaryClip = clipData;
        }
    }
}
