using Infra.PhotoCamera.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Infra.PhotoCamera.Views
{
    public class CameraPage : ContentPage
    {
        /// <summary>
        /// Static, so one pending capture is shared by every page instance. TrySetResult means only
        /// the first of capture, back or close completes it; later calls are ignored.
        /// </summary>
        public static TaskCompletionSource<List<MediaFile>> CaptureImageTask;

        /// <summary>
        /// Set on back but never cleared here, so it stays true for later captures.
        /// </summary>
        public static bool IsBack;

        public static void OnPhotoCaptured(object sender, List<MediaFile> e)
        {
            CaptureImageTask?.TrySetResult(e);
        }

        /// <summary>
        /// Event handler for when the android back button is pressed.
        /// </summary>
        public static void OnBackButtonPressed()
        {
            // Flag used to handle back button press and return null for the task to avoid hanging the main thread
            IsBack = true;

            // Null result tells the waiting code no photos were taken.
            CaptureImageTask?.TrySetResult(null);
        }

        /// <summary>
        /// Close the page.
        /// </summary>
        public static void OnCloseButtonPressed()
        {
            CaptureImageTask?.TrySetResult(null);
        }

        public CameraPage()
        {
        }
    }
}
