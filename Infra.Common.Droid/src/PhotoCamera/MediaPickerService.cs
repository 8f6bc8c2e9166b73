/*
 * Runs the system gallery picker and turns its answer into MediaFile copies. PickPhotosAsync
 * subscribes to the current activity's result event and starts a chooser with PickImageId.
 * OnActivityResult answers only that code, unsubscribes through Clean, gathers one or several
 * URIs, copies each to a new path and completes the task. At most one pick is pending, held in
 * _pick.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Infra.PhotoCamera.Helpers;
using Infra.PhotoCamera.Models;
using Infra.PhotoCamera.Services;
using Plugin.CurrentActivity;

namespace Infra.PhotoCamera.Droid
{
    /// <summary>
    /// The phone's gallery: the system picker for several images; each picked image is copied into
    /// the app's files, since 014 reads photos by path. Cancel gives null.
    /// </summary>
    public class MediaPickerService : IMediaPickerService
    {
        public const int PickImageId = 1000;

        private ICameraActivity _activity;
        private TaskCompletionSource<IList<MediaFile>> _pick;

        public event EventHandler<MediaFile> OnMediaPicked;
        public event EventHandler<IList<MediaFile>> OnMediaPickedCompleted;

        public Task<IList<MediaFile>> PickPhotosAsync()
        {
            var activity = CrossCurrentActivity.Current.Activity;
            // An earlier unanswered pick completes with null before a new one replaces it.
            _pick?.TrySetResult(null);
            Clean();
            _activity = activity as ICameraActivity;
            // Without an ICameraActivity no result can reach this service, so the pick ends at
            // once with null.
            if (_activity == null)
                return Task.FromResult<IList<MediaFile>>(null);
            _pick = new TaskCompletionSource<IList<MediaFile>>();
            _activity.OnActivityResultEvent += OnActivityResult;
            var intent = new Intent(Intent.ActionGetContent);
            intent.SetType("image/*");
            // Lets the picker return several images, which then arrive in ClipData.
            intent.PutExtra(Intent.ExtraAllowMultiple, true);
            activity.StartActivityForResult(Intent.CreateChooser(intent, "Chọn ảnh"), PickImageId);
            return _pick.Task;
        }

        private void OnActivityResult(object sender, ActivityResultEventArgument e)
        {
            // Results with other codes, such as the camera's 1001, belong to other listeners on
            // the same event.
            if (e.RequestCode != PickImageId)
                return;
            // Kept before Clean clears the field, so the right task is completed.
            var pick = _pick;
            Clean();
            if (e.ResultCode != Result.Ok || e.Data == null)
            {
                pick?.TrySetResult(null);
                return;
            }
            var uris = new List<Android.Net.Uri>();
            // A multi-select answer fills ClipData, and a single one may only set Data. When
            // neither is set the list stays empty, and the pick completes with an empty list.
            if (e.Data.ClipData != null)
                for (int i = 0; i < e.Data.ClipData.ItemCount; i++)
                    uris.Add(e.Data.ClipData.GetItemAt(i).Uri);
            else if (e.Data.Data != null)
                uris.Add(e.Data.Data);
            try
            {
                var files = new List<MediaFile>();
                foreach (var uri in uris)
                {
                    var path = MediaFileHelper.GetOutputPath("Gallery", null);
                    using (var input = Application.Context.ContentResolver.OpenInputStream(uri))
                    using (var output = File.Create(path))
                        input.CopyTo(output);
                    var file = new MediaFile(path);
                    files.Add(file);
                    // Raised once per copied file. OnMediaPickedCompleted then follows once with
                    // the whole list.
                    OnMediaPicked?.Invoke(this, file);
                }
                OnMediaPickedCompleted?.Invoke(this, files);
                pick?.TrySetResult(files);
            }
            catch (Exception ex)
            {
                // A failed copy fails the whole pick and skips OnMediaPickedCompleted. Files
                // already copied stay on disk.
                pick?.TrySetException(ex);
            }
        }

        /// <summary>
        /// Drops the subscription and the pending task reference without completing that task.
        /// </summary>
        public void Clean()
        {
            if (_activity != null)
                _activity.OnActivityResultEvent -= OnActivityResult;
            _activity = null;
            _pick = null;
        }
    }
}
