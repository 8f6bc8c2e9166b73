using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Provider;
using Infra.PhotoCamera.Droid;
using Infra.PhotoCamera.Helpers;
using Infra.PhotoCamera.Models;
using Infra.PhotoCamera.Views;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CameraPage), typeof(CameraPageRenderer))]
namespace Infra.PhotoCamera.Droid
{
    /// <summary>
    /// The camera screen: while CameraPage is shown and a capture is awaited (CaptureImageTask), the
    /// phone's camera app takes one photo into the app's files (shared through the app's
    /// FileProvider) and the capture completes with it; backing out of the camera app closes the
    /// capture (null).
    /// </summary>
    public class CameraPageRenderer : PageRenderer
    {
        public const int CaptureImageId = 1001;

        private bool _shown;
        private TaskCompletionSource<List<MediaFile>> _asked;
        private ICameraActivity _activity;
        private string _path;

        public CameraPageRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null)
            {
                e.OldElement.Appearing -= OnAppearing;
                e.OldElement.Disappearing -= OnDisappearing;
            }
            if (e.NewElement != null)
            {
                e.NewElement.Appearing += OnAppearing;
                e.NewElement.Disappearing += OnDisappearing;
            }
        }

        private void OnDisappearing(object sender, EventArgs e) => _shown = false;

        /// <summary>
        /// MediaService publishes a fresh completion source after the page is shown (and again after
        /// each retake), so the page waits for one it has not answered yet.
        /// </summary>
        private void OnAppearing(object sender, EventArgs e)
        {
            _shown = true;
            Device.StartTimer(TimeSpan.FromMilliseconds(100), () =>
            {
                var capture = CameraPage.CaptureImageTask;
                if (capture == null || capture == _asked || capture.Task.IsCompleted || _activity != null)
                    return _shown;
                _asked = capture;
                TakePhoto();
                return _shown;
            });
        }

        private void TakePhoto()
        {
            var activity = CrossCurrentActivity.Current.Activity;
            _activity = activity as ICameraActivity;
            if (_activity == null)
            {
                CameraPage.OnCloseButtonPressed();
                return;
            }
            _path = MediaFileHelper.GetOutputPath("Camera", null);
            var uri = Android.Support.V4.Content.FileProvider.GetUriForFile(activity, activity.PackageName + ".fileprovider", new Java.IO.File(_path));
            var intent = new Intent(MediaStore.ActionImageCapture);
            intent.PutExtra(MediaStore.ExtraOutput, uri);
            intent.AddFlags(ActivityFlags.GrantWriteUriPermission | ActivityFlags.GrantReadUriPermission);
            _activity.OnActivityResultEvent += OnActivityResult;
            activity.StartActivityForResult(intent, CaptureImageId);
        }

        private void OnActivityResult(object sender, ActivityResultEventArgument e)
        {
            if (e.RequestCode != CaptureImageId)
                return;
            _activity.OnActivityResultEvent -= OnActivityResult;
            _activity = null;
            if (e.ResultCode == Result.Ok && File.Exists(_path) && new FileInfo(_path).Length > 0)
                CameraPage.OnPhotoCaptured(this, new List<MediaFile> { new MediaFile(_path) });
            else
                CameraPage.OnCloseButtonPressed();
        }
    }
}
