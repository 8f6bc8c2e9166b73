// Stand-in for Rg.Plugins.Popup (MoveAnimation): our own small replacement, written from the app's use.
namespace Rg.Plugins.Popup.Animations
{
    public enum MoveAnimationOptions
    {
        Center,
        Bottom
    }

    /// <summary>How a popup moves in and out. Nothing is drawn here, so the values are only kept.</summary>
    public class MoveAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public bool HasBackgroundAnimation { get; set; }
    }
}
