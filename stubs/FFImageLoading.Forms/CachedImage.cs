// Stand-in for FFImageLoading.Forms (CachedImage): our own small replacement, written from the app's use.
using System.Collections.Generic;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>An Image that also carries FFImageLoading's loading options.</summary>
    public class CachedImage : Image
    {
        /// <summary>Shown when Source cannot be loaded.</summary>
        public ImageSource ErrorPlaceholder { get; set; }

        public int RetryCount { get; set; }

        /// <summary>Milliseconds between retries.</summary>
        public int RetryDelay { get; set; }

        public List<ITransformation> Transformations { get; set; } = new List<ITransformation>();
    }
}
