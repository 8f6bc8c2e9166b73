// Stand-in for Plugin.Badge (Plugin.Badge.Abstractions): our own small replacement, written from the app's use.
// The badge values are attached properties of a tab's page; the host reads them from the page.
using Xamarin.Forms;

namespace Plugin.Badge.Abstractions
{
    public enum BadgePosition
    {
        PositionTopRight
    }

    public static class TabBadge
    {
        public static readonly BindableProperty BadgeTextProperty =
            BindableProperty.CreateAttached("BadgeText", typeof(string), typeof(TabBadge), default(string));

        public static readonly BindableProperty BadgePositionProperty =
            BindableProperty.CreateAttached("BadgePosition", typeof(BadgePosition), typeof(TabBadge), BadgePosition.PositionTopRight);

        public static readonly BindableProperty BadgeMarginProperty =
            BindableProperty.CreateAttached("BadgeMargin", typeof(Thickness), typeof(TabBadge), default(Thickness));

        public static readonly BindableProperty BadgeFontProperty =
            BindableProperty.CreateAttached("BadgeFont", typeof(Font), typeof(TabBadge), Font.Default);

        public static readonly BindableProperty BadgeTextColorProperty =
            BindableProperty.CreateAttached("BadgeTextColor", typeof(Color), typeof(TabBadge), Color.Default);

        public static readonly BindableProperty BadgeColorProperty =
            BindableProperty.CreateAttached("BadgeColor", typeof(Color), typeof(TabBadge), Color.Default);
    }
}
