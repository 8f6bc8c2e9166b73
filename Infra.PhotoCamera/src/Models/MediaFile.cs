/*
 * Wraps an image path and turns it into a resized stream for upload. .HEIC files are opened
 * through a converter service and other files directly.
 */
using System.IO;
using Infra.PhotoCamera.Services;
using Prism.Services;

namespace Infra.PhotoCamera.Models
{
    public class MediaFile
    {
        public string Path { get; set; }

        public MediaFile(string path)
        {
            this.Path = path;
        }

        private Stream getStream()
        {
            if (!string.IsNullOrEmpty(Path))
            {
                // The comparison is case-sensitive, so only an uppercase .HEIC extension goes to
                // the converter.
                if(System.IO.Path.GetExtension(Path) == ".HEIC")
                    return new DependencyService().Get<IHEIC2JPEGConverter>()?.getStream(Path);
                return new FileStream(Path, FileMode.Open, FileAccess.Read);
            }
            return null;
        }
        public Stream ResizeForUpload()
        {
            Stream imageData = this.getStream();
            var ret = imageData != null ? new DependencyService().Get<IImageService>()?.ResizeImage(imageData, Path) : null;
            // This only drops the local reference; it does not close the stream.
            imageData = null;
            return ret;
        }
    }
}
