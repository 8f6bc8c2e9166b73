// Stand-in for FFImageLoading (FFImageLoading.Work.ITransformation): our own small replacement.
namespace FFImageLoading.Work
{
    /// <summary>A change applied to a loaded image, listed in CachedImage.Transformations.</summary>
    public interface ITransformation
    {
    }
}
