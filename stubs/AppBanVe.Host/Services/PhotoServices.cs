// Host stand-in: stands in for the Android device and Xamarin.Forms' Android platform.
// The phone's photo side for Infra.PhotoCamera: the gallery (the image files of env APPBANVE_GALLERY), the
// camera (completes CameraPage's capture with the next image file of env APPBANVE_CAMERA),
// resizing for upload (ImageSharp) and HEIC files (only those that are not HEIC inside can be read).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Infra.PhotoCamera.Models;
using Infra.PhotoCamera.Services;
using Infra.PhotoCamera.Views;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Processing;
using Device = Xamarin.Forms.Device;
using Page = Xamarin.Forms.Page;

namespace AppBanVe.Host.Services
{
    static class Photos
    {
        static readonly string[] kinds = { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".webp", ".heic" };

        public static List<string> In(string folder) => string.IsNullOrWhiteSpace(folder) || !Directory.Exists(folder) ? new List<string>()
            : Directory.GetFiles(folder).Where(f => kinds.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f, StringComparer.Ordinal).ToList();
    }

    /// <summary>The gallery: picking gives every photo of the gallery folder; with none (unset or empty) nothing is picked (null), as on the phone.</summary>
    public class MediaPickerService : IMediaPickerService
    {
        public event EventHandler<MediaFile> OnMediaPicked;
        public event EventHandler<IList<MediaFile>> OnMediaPickedCompleted;

        public Task<IList<MediaFile>> PickPhotosAsync()
        {
            IList<MediaFile> picked = Photos.In(HostStorage.Gallery).Select(f => new MediaFile(f)).ToList();
            if (picked.Count == 0) return Task.FromResult<IList<MediaFile>>(null);
            foreach (var m in picked) OnMediaPicked?.Invoke(this, m);
            OnMediaPickedCompleted?.Invoke(this, picked);
            return Task.FromResult(picked);
        }

        public void Clean()
        {
        }
    }

    /// <summary>The camera: when a CameraPage is on top and waits for a capture, it gets the next photo of the camera folder; with none the camera is closed.</summary>
    static class HostCamera
    {
        static TaskCompletionSource<List<MediaFile>> answered;
        static int next;

        public static void OnTop(Page page)
        {
            var capture = CameraPage.CaptureImageTask;
            if (!(page is CameraPage) || capture == null || capture == answered || capture.Task.IsCompleted) return;
            answered = capture;
            var photos = Photos.In(HostStorage.Camera);
            Device.BeginInvokeOnMainThread(() =>
            {
                if (photos.Count == 0) CameraPage.OnCloseButtonPressed();
                else CameraPage.OnPhotoCaptured(page, new List<MediaFile> { new MediaFile(photos[next++ % photos.Count]) });
            });
        }
    }

    /// <summary>An upload-sized JPEG: oriented upright, at most 1280 pixels on the long side.</summary>
    public class ImageService : IImageService
    {
        public Stream ResizeImage(Stream imageData, string path)
        {
            using (imageData)
            using (var image = Image.Load(imageData))
            {
                image.Mutate(x => x.AutoOrient());
                if (Math.Max(image.Width, image.Height) > 1280)
                    image.Mutate(x => x.Resize(new ResizeOptions { Mode = ResizeMode.Max, Size = new Size(1280, 1280) }));
                var output = new MemoryStream();
                image.Save(output, new JpegEncoder { Quality = 85 });
                output.Position = 0;
                return output;
            }
        }
    }

    /// <summary>
    /// Reads a ".HEIC" file: one that holds JPEG/PNG (or any format ImageSharp knows) is returned as it is;
    /// real HEIC cannot be decoded on this machine.
    /// </summary>
    public class HEIC2JPEGConverter : Infra.PhotoCamera.Services.IHEIC2JPEGConverter, Infra.Common.Services.IHEIC2JPEGConverter
    {
        public Stream getStream(string Path)
        {
            if (Image.DetectFormat(Path) == null) throw new NotSupportedException("HEIC images cannot be decoded on this device: " + Path);
            return new FileStream(Path, FileMode.Open, FileAccess.Read);
        }
    }
}
