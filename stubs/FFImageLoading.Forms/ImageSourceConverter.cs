// Stand-in for FFImageLoading.Forms (ImageSourceConverter): our own small replacement, written from the app's use.
using System;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>Turns a string into an image source: an http(s) address into a UriImageSource, else a file or resource name.</summary>
    public class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return null;
            value = value.Trim();
            if (Uri.TryCreate(value, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                return ImageSource.FromUri(uri);
            return ImageSource.FromFile(value);
        }
    }
}
