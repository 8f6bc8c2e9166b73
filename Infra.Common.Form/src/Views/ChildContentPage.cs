/*
 * A Xamarin.Forms content page for use as a tab. Its constructor binds tab status, a tab-changed
 * handler and the badge settings to same-named properties of the page's BindingContext. The badge
 * values are stored in the badge plugin's attached properties, so the page's CLR wrappers and the
 * view model read and write the same slots. Tab status flows out to the view model, the handler
 * flows in, and badge values flow both ways.
 */
using System;
using Xamarin.Forms;

namespace Infra.Common.Views
{
    public class ChildContentPage : ContentPage
    {
        public ChildContentPage()
        {
            // OneWayToSource means any status set on the page is pushed into the view model's
            // TabStatus, while changes made in the view model never reach the page.
            SetBinding(TabStatusProperty, new Binding("TabStatus", BindingMode.OneWayToSource));
            SetBinding(TabChangedEventProperty, new Binding("TabChangedEvent", BindingMode.OneWay));
            // These bindings target the plugin's attached badge properties on this page. When the
            // view model changes BadgeText, the badge and the BadgeText wrapper below both see the
            // new value.
            SetBinding(Plugin.Badge.Abstractions.TabBadge.BadgeTextProperty, new Binding("BadgeText", BindingMode.TwoWay));
            SetBinding(Plugin.Badge.Abstractions.TabBadge.BadgePositionProperty, new Binding("BadgePosition", BindingMode.TwoWay));
            SetBinding(Plugin.Badge.Abstractions.TabBadge.BadgeMarginProperty, new Binding("BadgeMargin", BindingMode.TwoWay));
            SetBinding(Plugin.Badge.Abstractions.TabBadge.BadgeFontProperty, new Binding("BadgeFont", BindingMode.TwoWay));
            SetBinding(Plugin.Badge.Abstractions.TabBadge.BadgeTextColorProperty, new Binding("BadgeTextColor", BindingMode.TwoWay));
            SetBinding(Plugin.Badge.Abstractions.TabBadge.BadgeColorProperty, new Binding("BadgeColor", BindingMode.TwoWay));
        }

        public string BadgeText
        {
            get { return (string)GetValue(Plugin.Badge.Abstractions.TabBadge.BadgeTextProperty); }
            set { SetValue(Plugin.Badge.Abstractions.TabBadge.BadgeTextProperty, value); }
        }

        public Plugin.Badge.Abstractions.BadgePosition BadgePosition
        {
            get { return (Plugin.Badge.Abstractions.BadgePosition)GetValue(Plugin.Badge.Abstractions.TabBadge.BadgePositionProperty); }
            set { SetValue(Plugin.Badge.Abstractions.TabBadge.BadgePositionProperty, value); }
        }

        public Thickness BadgeMargin
        {
            get { return (Thickness)GetValue(Plugin.Badge.Abstractions.TabBadge.BadgeMarginProperty); }
            set { SetValue(Plugin.Badge.Abstractions.TabBadge.BadgeMarginProperty, value); }
        }

        public Font BadgeFont
        {
            get { return (Font)GetValue(Plugin.Badge.Abstractions.TabBadge.BadgeFontProperty); }
            set { SetValue(Plugin.Badge.Abstractions.TabBadge.BadgeFontProperty, value); }
        }

        public Color BadgeTextColor
        {
            get { return (Color)GetValue(Plugin.Badge.Abstractions.TabBadge.BadgeTextColorProperty); }
            set { SetValue(Plugin.Badge.Abstractions.TabBadge.BadgeTextColorProperty, value); }
        }

        public Color BadgeColor
        {
            get { return (Color)GetValue(Plugin.Badge.Abstractions.TabBadge.BadgeColorProperty); }
            set { SetValue(Plugin.Badge.Abstractions.TabBadge.BadgeColorProperty, value); }
        }

        /// <summary>
        /// These are plain CLR properties, not bindable ones. They take no part in the bindings
        /// above and raise no change notification.
        /// </summary>
        public string ActiveIcon { get; set; }
        public string InActiveIcon { get; set; }

        /// <summary>
        /// The handler is stored as a bindable value rather than a C# event, so the view model can
        /// supply it through the OneWay binding; it is null until bound.
        /// </summary>
        public static readonly BindableProperty TabChangedEventProperty = BindableProperty.Create("TabChangedEventProperty", typeof(EventHandler<TabActionValues>), typeof(EventHandler<TabActionValues>), null, BindingMode.OneWay, propertyChanged: null);
        public EventHandler<TabActionValues> TabChangedEvent
        {
            get { return (EventHandler<TabActionValues>)GetValue(TabChangedEventProperty); }
            set { SetValue(TabChangedEventProperty, value); }
        }

        /// <summary>
        /// The default is TabStatusValues.Intactive, so that is the value pushed to the view model
        /// until TabStatus is set.
        /// </summary>
        public static readonly BindableProperty TabStatusProperty = BindableProperty.Create("TabStatusProperty", typeof(TabStatusValues), typeof(TabStatusValues), TabStatusValues.Intactive, BindingMode.OneWayToSource, propertyChanged: null);
        public TabStatusValues TabStatus
        {
            get { return (TabStatusValues)GetValue(TabStatusProperty); }
            set { SetValue(TabStatusProperty, value); }
        }


    }
}
