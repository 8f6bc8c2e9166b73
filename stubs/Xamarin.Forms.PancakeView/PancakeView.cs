// Stand-in for Xamarin.Forms.PancakeView: our own small replacement, written from the app's use.
namespace Xamarin.Forms.PancakeView
{
    /// <summary>A content view with rounded corners.</summary>
    public class PancakeView : ContentView
    {
        public CornerRadius CornerRadius { get; set; }
    }
}
