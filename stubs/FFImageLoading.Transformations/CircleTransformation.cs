// Stand-in for FFImageLoading.Transformations (CircleTransformation): our own small replacement, written from the app's use.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    /// <summary>Crops the image to a circle with a border of BorderSize in BorderHexColor.</summary>
    public class CircleTransformation : ITransformation
    {
        public double BorderSize { get; set; }
        public string BorderHexColor { get; set; }
    }
}
