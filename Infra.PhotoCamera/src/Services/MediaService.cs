/*
 * Gets photos by checking and requesting runtime permissions, then either running a
 * camera-and-review navigation loop or handing off to the gallery picker. The camera path reaches
 * CameraPage through its static CaptureImageTask and IsBack members. It reaches the
 * SelectMediaFile page through a TaskCompletionSource passed as a navigation parameter. A null
 * result means nothing was chosen or permission was refused.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Infra.PhotoCamera.Models;
using Infra.PhotoCamera.Views;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Prism.Navigation;

namespace Infra.PhotoCamera.Services
{
    public class MediaService : IMediaService
    {
        private INavigationService _navigation { get; }

        private IMediaPickerService _galeryService { get; }

        public MediaService(INavigationService service, IMediaPickerService galeryService)
        {
            _navigation = service;
            _galeryService = galeryService;
        }

        public async Task<IList<MediaFile>> TakePhotoCameraAsync(CancellationToken token = default)
        {
            var cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);

            // Camera and storage are requested one at a time, and only if not already granted; the
            // returned dictionary holds the new status.
            if (cameraStatus != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera);
                cameraStatus = results[Permission.Camera];
            }

            if (storageStatus != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
                storageStatus = results[Permission.Storage];
            }

            if (cameraStatus == PermissionStatus.Granted && storageStatus == PermissionStatus.Granted)
            {
                await _navigation.NavigateAsync(nameof(CameraPage));
                while(true)
                {
                    // A fresh TaskCompletionSource is published before awaiting so that the camera
                    // page completes the current one; each retake round gets its own.
                    var ret = await (CameraPage.CaptureImageTask = new TaskCompletionSource<List<MediaFile>>()).Task;
                    // Null and an empty list both end the flow with null, popping the camera page
                    // unless CameraPage.IsBack is set.
                    if(ret == null)
                    {
                        if (CameraPage.IsBack == false) await _navigation.GoBackAsync();
                        return ret;
                    }
                    if (ret.Count == 0)
                    {
                        if (CameraPage.IsBack == false) await _navigation.GoBackAsync();
                        return null;
                    }    
                    TaskCompletionSource<object> selectimgTask = new TaskCompletionSource<object>();
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("ListMediaFile", ret);
                    parameters.Add("task", selectimgTask);
                    await _navigation.NavigateAsync("SelectMediaFile", parameters);
                    var res = await selectimgTask.Task;
                    // The selection page must complete the task with a List<MediaFile> or null;
                    // any other type makes this cast throw.
                    ret = (List<MediaFile>)res;
                    // Null ends the flow, and a non-empty list is returned after popping the
                    // camera page. A non-null empty list, as the selection page's retake command
                    // produces, falls through so the loop waits for another capture.
                    if (ret == null)
                    {
                        await _navigation.GoBackAsync();
                        return null;
                    }
                    else if(ret.Count > 0) 
                    {
                        await _navigation.GoBackAsync();
                        return ret;
                    }
                }    
            }
            return null;
        }

        public async Task<IList<MediaFile>> PickPhotoGaleryAsync(CancellationToken token = default)
        {
            var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
            if (storageStatus != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
                storageStatus = results[Permission.Storage];
            }
            // The gallery path needs only storage permission; a refusal returns null without
            // opening the picker.
            if (storageStatus == PermissionStatus.Granted)
            {
                return await _galeryService.PickPhotosAsync();
            }
            return null;
        }
    }
}
