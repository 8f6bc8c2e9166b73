/*
 * Turns a completed fling into one of four swipe directions and reports it through the callback
 * given at construction. The dominant axis is picked first by comparing horizontal and vertical
 * travel. The fling then counts only if both that axis's distance and its velocity exceed the
 * thresholds kept on CustomCardViewRenderer.
 */
using System;
using Android.Views;
using PanCardView.Enums;

namespace Infra.Common.Droid.Renderers
{
    public class CardsGestureListener : GestureDetector.SimpleOnGestureListener
    {
        private readonly Action<ItemSwipeDirection> _onSwiped;

        public CardsGestureListener(Action<ItemSwipeDirection> onSwiped)
        {
            _onSwiped = onSwiped;
        }

        public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            // A null start or end event counts as coordinate 0. Example: e1 at x=100 and e2 at
            // x=20 give diffX=-80, which is a left swipe if it passes both thresholds.
            var diffX = (e2?.GetX() ?? 0) - (e1?.GetX() ?? 0);
            var diffY = (e2?.GetY() ?? 0) - (e1?.GetY() ?? 0);
            float absDiffX = Math.Abs(diffX);
            float absDiffY = Math.Abs(diffY);

            // Equal travel on both axes falls through to the vertical branch.
            if(absDiffX > absDiffY)
            {
                if (absDiffX > CustomCardViewRenderer.SwipeThreshold && Math.Abs(velocityX) > CustomCardViewRenderer.SwipeVelocityThreshold)
                {
                    _onSwiped?.Invoke(diffX < 0
                        ? ItemSwipeDirection.Left
                        : ItemSwipeDirection.Right);
                    return true;
                }
            }
            else
            {
                if (absDiffY > CustomCardViewRenderer.SwipeThreshold && Math.Abs(velocityY) > CustomCardViewRenderer.SwipeVelocityThreshold)
                {
                    _onSwiped?.Invoke(diffY < 0
                        ? ItemSwipeDirection.Up
                        : ItemSwipeDirection.Down);
                    return true;
                }
            }
            return false;
        }
    }
}
