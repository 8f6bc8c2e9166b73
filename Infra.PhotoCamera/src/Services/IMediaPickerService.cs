/*
 * Gallery picker contract: PickPhotosAsync returns the chosen files, with events for each picked
 * file and for completion, plus a separate Clean call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Infra.PhotoCamera.Models;

namespace Infra.PhotoCamera.Services
{
    public interface IMediaPickerService
    {
        event EventHandler<MediaFile> OnMediaPicked;
        event EventHandler<IList<MediaFile>> OnMediaPickedCompleted;
        Task<IList<MediaFile>> PickPhotosAsync();

        void Clean();
    }
}
