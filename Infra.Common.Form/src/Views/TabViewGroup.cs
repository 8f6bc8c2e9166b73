/*
 * Defines tab status and tab action enums over Int16, with alias names.
 */
using System;
using Xamarin.Forms;
using Infra.Common.Adapter;

namespace Infra.Common.Views
{
    public enum TabStatusValues : Int16
    {
        Intactive = 0,
        Active,
        /// <summary>
        /// Normal equals Intactive (0) and Selected equals Active (1), so comparisons cannot tell
        /// them apart.
        /// </summary>
        Normal = Intactive,
        Selected = Active
    }

    public enum TabActionValues : Int16
    {
        LostActive = 0,
        ReActive,
        OnActive,
        /// <summary>
        /// Unselected, Reselected and Selected equal 0, 1 and 2.
        /// </summary>
        Unselected = LostActive,
        Reselected = ReActive,
        Selected = OnActive
    }
}
