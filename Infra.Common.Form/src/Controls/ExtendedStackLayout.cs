/*
 * Mirrors a bound collection as child views: each item gets a view built from the template, with
 * the item as that view's binding context. Setting ItemsSource moves the change subscription from
 * the old collection to the new one. A new source, a new template or any change inside an
 * observable source rebuilds every child from scratch rather than patching the affected ones.
 */
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Infra.Common.Controls
{
    /// <summary>
    /// StackLayout that creates one child from ItemTemplate for each item of ItemsSource and
    /// follows the changes of an observable source.
    /// </summary>
    public class ExtendedStackLayout : StackLayout
    {
        /// <summary>
        /// The callback receives both the old and the new value, which OnItemsSourceChanged needs
        /// in order to unsubscribe from the old collection.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ExtendedStackLayout),
                propertyChanged: (b, o, n) => ((ExtendedStackLayout)b).OnItemsSourceChanged(o as IEnumerable, n as IEnumerable));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ExtendedStackLayout),
                propertyChanged: (b, o, n) => ((ExtendedStackLayout)b).Populate());

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            // Without this, a replaced collection would keep rebuilding this layout, and its event
            // would keep holding a reference to it.
            if (oldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= OnCollectionChanged;
            if (newValue is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += OnCollectionChanged;
            Populate();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The action and indexes in e are ignored: any add, remove or reset recreates every
            // view, so state held in the old views is lost.
            Populate();
        }

        void Populate()
        {
            Children.Clear();
            // While either property is null the layout stays empty, so the two can be set in any
            // order; the second one set fills it.
            if (ItemsSource == null || ItemTemplate == null)
                return;
            foreach (var item in ItemsSource)
            {
                // A DataTemplateSelector chooses a template per item, for example a different view
                // for some items.
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                var content = template.CreateContent();
                // A template whose root is a ViewCell contributes its View; any other root that is
                // not a View makes this cast throw InvalidCastException.
                var view = content is ViewCell cell ? cell.View : (View)content;
                view.BindingContext = item;
                Children.Add(view);
            }
        }
    }
}
