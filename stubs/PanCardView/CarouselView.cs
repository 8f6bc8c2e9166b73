// Stand-in for PanCardView (CarouselView): our own small replacement, written from the app's use.
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace PanCardView
{
    /// <summary>Shows the item at SelectedIndex of ItemsSource, built from ItemTemplate.</summary>
    public class CarouselView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselView), null,
            propertyChanged: (b, o, n) => ((CarouselView)b).OnItemsSourceChanged(o as IEnumerable, n as IEnumerable));

        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(
            nameof(SelectedIndex), typeof(int), typeof(CarouselView), 0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((CarouselView)b).Refresh());

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
            nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselView), null,
            propertyChanged: (b, o, n) => ((CarouselView)b).Refresh());

        DataTemplate shownTemplate;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>An index past either end wraps round instead of stopping at the end.</summary>
        public bool IsCyclical { get; set; }

        /// <summary>The shown view is kept and given the new item when the template stays the same.</summary>
        public bool IsViewReusingEnabled { get; set; }

        void OnItemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            if (oldItems is INotifyCollectionChanged o) o.CollectionChanged -= OnCollectionChanged;
            if (newItems is INotifyCollectionChanged n) n.CollectionChanged += OnCollectionChanged;
            Refresh();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh();

        /// <summary>
        /// Only the selected item's view is built, and there is no pan or swipe gesture here. The
        /// shown card changes only when SelectedIndex, ItemTemplate or the items change. In
        /// PanCardView's CarouselView the user can also swipe between cards.
        /// </summary>
        void Refresh()
        {
            var items = ItemsSource?.Cast<object>().ToList();
            if (items == null || items.Count == 0 || ItemTemplate == null)
            {
                Content = null;
                shownTemplate = null;
                return;
            }
            int index = SelectedIndex;
            if (IsCyclical) index = ((index % items.Count) + items.Count) % items.Count;
            else index = System.Math.Max(0, System.Math.Min(index, items.Count - 1));
            var item = items[index];
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            if (!(IsViewReusingEnabled && Content != null && template == shownTemplate))
            {
                var created = template.CreateContent();
                Content = created as View ?? (created as ViewCell)?.View;
                shownTemplate = template;
            }
            if (Content != null) Content.BindingContext = item;
        }
    }
}
