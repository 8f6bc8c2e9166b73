/*
 * Entry points for getting photos from the camera or the gallery, each returning a list of media
 * files.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Infra.PhotoCamera.Models;

namespace Infra.PhotoCamera.Services
{
    public interface IMediaService
    {
        Task<IList<MediaFile>> TakePhotoCameraAsync(CancellationToken token = default);

        Task<IList<MediaFile>> PickPhotoGaleryAsync(CancellationToken token = default);
    }
}
