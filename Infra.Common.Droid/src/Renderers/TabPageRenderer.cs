/*
 * Renders a TabPage on Android on top of the badge-aware tabbed renderer. It drives either a
 * BottomNavigationView or a TabLayout, whichever is found first in the renderer's view tree.
 * OnElementChanged picks the starting child from each ChildContentPage's TabStatus, sizes the tab
 * strip, turns off icon tinting and installs select, reselect and unselect handling. Both paths
 * keep _PreviousPageIdx as the selected index, swap tab icons between ActiveIcon and InActiveIcon
 * by resolving drawable names through reflection, and report changes through TabStatus and
 * TabChangedEvent.
 */
using Android.Support.Design.Widget;
using Infra.Common.Views;
using Plugin.Badge.Droid;
using System;
using System.IO;
using System.Reflection;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views;
using Android.Runtime;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Views;

[assembly: ExportRenderer(typeof(TabPage), typeof(Infra.Common.Droid.Renderers.BadgerTabPageRenderer))]
namespace Infra.Common.Droid.Renderers
{
    public class BadgerTabPageRenderer : BadgedTabbedPageRenderer, BottomNavigationView.IOnNavigationItemSelectedListener, BottomNavigationView.IOnNavigationItemReselectedListener
    {
        private BottomNavigationView nav;
        /// <summary>
        /// Holds the index of the child treated as selected, or -1 when none is. The unselect step
        /// in OnNavigationItemSelected reads it to know which page to clear.
        /// </summary>
        private int _PreviousPageIdx;
        public BadgerTabPageRenderer(Android.Content.Context context) : base(context)
        {


        }
        protected override void OnElementChanged(ElementChangedEventArgs<TabbedPage> e)
        {
            base.OnElementChanged(e);

            // The search is depth-first, so the first BottomNavigationView in the tree is used;
            // the TabLayout path runs only when none is found.
            nav = Extension.FindChildOfType<BottomNavigationView>(ViewGroup);

            _PreviousPageIdx = -1;

            // The first child whose TabStatus is Selected becomes CurrentPage and the starting
            // index. If none is marked, the index stays -1 and every icon starts inactive. A child
            // that is not a ChildContentPage makes the cast yield null, so the TabStatus read
            // fails.
            for (int i = 0; i < Element.Children.Count; i++)
            {
                if ((Element.Children[i] as ChildContentPage).TabStatus == TabStatusValues.Selected)
                {
                    _PreviousPageIdx = i;
                    Element.CurrentPage = Element.Children[i];
                    break;
                }
            }

            if (nav != null)
            {
                // A HeightRequest of -1 means no height was requested and gives the 50 dp default;
                // a request of 60 at density 3.0, for example, sets 180 px.
                if (Element.HeightRequest != -1)
                {
                    nav.LayoutParameters.Height = (int)DpToPixels(this.Context, (float)Element.HeightRequest);// Tab Control Height in Dp

                }
                else
                {
                    nav.LayoutParameters.Height = (int)DpToPixels(this.Context, 50);// Tab Control Height in Dp
                }
                nav.LabelVisibilityMode = 2;
                nav.ItemIconSize = (int)DpToPixels(this.Context, 25);
                // A null tint list makes the items show the icon bitmaps in their own colors,
                // which the active and inactive icon pairs depend on.
                nav.ItemIconTintList = null;

                BottomNavigationViewUtils.SetShiftMode(nav, false, false);
                UpdateMenuIcons(nav, _PreviousPageIdx);
                // Registering this renderer replaces any listener set earlier on the view, so taps
                // are handled by OnNavigationItemSelected and OnNavigationItemReselected below.
                nav.SetOnNavigationItemSelectedListener(this);
                nav.SetOnNavigationItemReselectedListener(this);
            }
            else
            {
                // Find
                TabLayout tabLayout;

                tabLayout = Extension.FindChildOfType<TabLayout>(ViewGroup);
                if (tabLayout != null)
                {
                    if (Element.HeightRequest != -1)
                    {
                        tabLayout.SetMinimumHeight((int)DpToPixels(this.Context, (float)Element.HeightRequest));// Tab Control Height in Dp
                    }
                    else
                    {
                        tabLayout.SetMinimumHeight((int)DpToPixels(this.Context, 50));
                    }
                    // Selecting a tab records its position, swaps the icons, marks the page
                    // Selected and raises its Selected event. Tab positions index straight into
                    // Element.Children.
                    tabLayout.TabSelected += (s, a) =>
                    {
                        ChildContentPage cp = (Element.Children[a.Tab.Position] as ChildContentPage);

                        _PreviousPageIdx = a.Tab.Position;
                        UpdateTabIcons(s as TabLayout, a.Tab.Position);
                        cp.TabStatus = TabStatusValues.Selected;
                        if (cp.TabChangedEvent != null)
                        {
                            cp.TabChangedEvent(this, TabActionValues.Selected);
                        }
                    };

                    tabLayout.TabReselected += (s, a) =>
                    {
                        ChildContentPage cp = (Element.Children[a.Tab.Position] as ChildContentPage);
                        if (cp.TabChangedEvent != null)
                        {
                            cp.TabChangedEvent(this, TabActionValues.Reselected);
                        }
                    };

                    // Unselecting only resets TabStatus to Normal and raises Unselected; the icons
                    // are refreshed by the TabSelected handler.
                    tabLayout.TabUnselected += (s, a) =>
                    {
                        ChildContentPage cp = (Element.Children[a.Tab.Position] as ChildContentPage);
                        cp.TabStatus = TabStatusValues.Normal;

                        if (cp.TabChangedEvent != null)
                        {
                            cp.TabChangedEvent(this, TabActionValues.Unselected);
                        }

                    };
                    tabLayout.TabIconTint = null;

                    UpdateTabIcons(tabLayout, _PreviousPageIdx);

                    tabLayout = null;
                }
            }

        }

        /// <summary>
        /// Menu item i is paired with child i. The item at selectedIndex gets ActiveIcon and every
        /// other item gets InActiveIcon, so an index of -1 leaves all of them inactive.
        /// </summary>
        private void UpdateMenuIcons(BottomNavigationView _nav, int selectedIndex)
        {
            if (_nav == null) return;

            var menu = _nav.Menu;

            for (int i = 0; i < Element.Children.Count; i++)
            {
                ChildContentPage cp = (Element.Children[i] as ChildContentPage);

                if (i == selectedIndex)
                {
                    menu.GetItem(i).SetIcon(IdFromTitle(cp.ActiveIcon, ResourceManager.DrawableClass));
                }
                else
                {
                    menu.GetItem(i).SetIcon(IdFromTitle(cp.InActiveIcon, ResourceManager.DrawableClass));
                }
            }
        }

        private void UpdateTabIcons(TabLayout tab, int selectedIndex)
        {
            if (tab == null) return;

            for (int i = 0; i < Element.Children.Count; i++)
            {
                ChildContentPage cp = (Element.Children[i] as ChildContentPage);

                if (i == selectedIndex)
                {
                    tab.GetTabAt(i).SetIcon(IdFromTitle(cp.ActiveIcon, ResourceManager.DrawableClass));
                }
                else
                {
                    tab.GetTabAt(i).SetIcon(IdFromTitle(cp.InActiveIcon, ResourceManager.DrawableClass));
                }
            }
        }
        /// <summary>
        /// Strips any directory and extension from the icon name, so that "icons/home_on.png"
        /// becomes "home_on", then looks that name up as a member of the given type.
        /// </summary>
        private int IdFromTitle(string title, Type type)
        {
            var name = Path.GetFileNameWithoutExtension(title);

            return GetId(type, name);
        }

        int GetId(Type type, string memberName)
        {
            // Public fields are checked before properties, and GetValue receives the type, which
            // is ignored for static members. A missing member, or a value that is not an int,
            // returns 0.
            object value =
                type.GetFields().FirstOrDefault(p => p.Name == memberName)?.GetValue(type) ??
                type.GetProperties().FirstOrDefault(p => p.Name == memberName)?.GetValue(type);

            switch (value)
            {
                case int intValue:
                    return intValue;
            }
            return 0;
        }


        private float DpToPixels(Context context, float valueInDp)
        {
            var displayMetrics = context.Resources.DisplayMetrics;
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, valueInDp, displayMetrics);
        }

        #region IOnNavigationItemSelectedListener implementation

        /// <summary>
        /// Item ids are used directly as child indexes, so they must follow page order. When the
        /// tapped page differs from CurrentPage, only the page is switched here; status, icons and
        /// events are handled in the else branch.
        /// </summary>
        public bool OnNavigationItemSelected(IMenuItem item)
        {
            if (Element.CurrentPage != Element.Children[item.ItemId])
            {

                Element.CurrentPage = Element.Children[item.ItemId];
            }
            else
            {
                //최초 초기화된 TabbedPage의 ItemIndex가 0이 아닌 Xaml에서 선언한 경우에는 
                //OnNavigationItemSelected 값이 들어오지 않으므로 체크하여 테스트한다(InActive 의 Icon 처리)

                //TabbedPage의 Item selected 은 선택된 Item의 값과 이전 값이 다를 경우만 이벤트가 발생한다.

                //이전 값을 non selected 로 변경한다.

                //Deselect 처리
                if (_PreviousPageIdx >= 0)
                {
                    // For example, with _PreviousPageIdx 0 and item 2, page 0 becomes Normal and
                    // gets Unselected, then the index becomes 2, the icons refresh and page 2 gets
                    // Selected.
                    ChildContentPage cpPre = (Element.Children[_PreviousPageIdx] as ChildContentPage);
                    cpPre.TabStatus = TabStatusValues.Normal;
                    if (cpPre.TabChangedEvent != null)
                    {
                        cpPre.TabChangedEvent(this, TabActionValues.Unselected);
                    }
                }

                _PreviousPageIdx = item.ItemId;
                //아이콘 모두 변경.
                UpdateMenuIcons(nav, item.ItemId);

                //현재 page 를 selected로 처리.
                ChildContentPage cp = (Element.Children[item.ItemId] as ChildContentPage);
                cp.TabStatus = TabStatusValues.Selected;
                if (cp.TabChangedEvent != null)
                {
                    cp.TabChangedEvent(this, TabActionValues.Selected);
                }
            }

            // Returning true tells the navigation view to show the item as selected.
            return true;
        }

        /// <summary>
        /// A repeat tap only raises Reselected; TabStatus, the icons and _PreviousPageIdx stay
        /// unchanged.
        /// </summary>
        public void OnNavigationItemReselected(IMenuItem item)
        {
            //동일 tab을 누른 상태
            ChildContentPage cp = (Element.Children[item.ItemId] as ChildContentPage);
            if (cp.TabChangedEvent != null)
            {
                cp.TabChangedEvent(this, TabActionValues.Reselected);
            }
        }
        #endregion
    }

    // Extensions
    public static class Extension
    {
        /// <summary>
        /// Parent 항목에서 자식 뷰가 BottomNavigationView 또는 TabLayout 인지를 점검하고 있는 경우 리턴한다.
        /// </summary>
        public static T FindChildOfType<T>(this ViewGroup parent) where T : AView.View
        {
            // A null parent, or one with no children, gives null.
            if (parent == null)
            {
                return null;
            }
            else if (parent.ChildCount == 0)
            {
                return null;
            }

            var childrenCount = parent.ChildCount;
            for (var i = 0; i < childrenCount; ++i)
            {
                var child = parent.GetChildAt(i);

                // Children are checked in order, and a matching view is returned before its own
                // children are searched. Groups that don't match are searched recursively, and the
                // first hit at any depth wins.
                if (child is T t)
                {
                    return t;
                }
                else if (child is ViewGroup childGroup)
                {
                    T found = FindChildOfType<T>(child as ViewGroup);
                    if (found != null)
                        return found;
                    // drill down a level here
                }
            }

            return null;
        }
    }


}
