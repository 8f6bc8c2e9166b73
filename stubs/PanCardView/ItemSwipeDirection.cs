// Stand-in for PanCardView (PanCardView.Enums.ItemSwipeDirection, used by the Android card renderer).
namespace PanCardView.Enums
{
    public enum ItemSwipeDirection
    {
        Left,
        Right,
        Up,
        Down
    }
}
