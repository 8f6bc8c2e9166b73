using Android.Support.Design.Internal;
using Android.Support.Design.Widget;

namespace Infra.Common.Droid.Renderers
{
    /// <summary>
    /// Shifting of the bottom tab bar: with both off every item keeps the same width and its label.
    /// </summary>
    public static class BottomNavigationViewUtils
    {
        public static void SetShiftMode(this BottomNavigationView bottomNavigationView, bool enableShiftMode, bool enableItemShiftMode)
        {
            bottomNavigationView.ItemHorizontalTranslationEnabled = enableShiftMode;
            var menuView = bottomNavigationView.GetChildAt(0) as BottomNavigationMenuView;
            if (menuView == null)
                return;
            for (int i = 0; i < menuView.ChildCount; i++)
            {
                if (menuView.GetChildAt(i) is BottomNavigationItemView item)
                {
                    item.SetShifting(enableItemShiftMode);
                    // Re-applies the checked state so the item is drawn with the new mode.
                    item.SetChecked(item.ItemData.IsChecked);
                }
            }
            menuView.UpdateMenuView();
        }
    }
}
