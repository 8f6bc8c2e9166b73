/*
 * Declares setting a custom background color or view for context actions, and restoring those
 * views.
 */
using Xamarin.Forms;

namespace Infra.Common.Services
{
    public interface ICustomContextActionsManager
    {
        void RestoreContextActionsViews();
        void SetCustomBackgroundColor(Color color, bool isForDestructive = false);
        /// <summary>
        /// The View parameter is named color; isForDestructive defaults to false.
        /// </summary>
        void SetCustomView(View color, bool isForDestructive = false);
    }
}
