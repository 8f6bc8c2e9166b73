/*
 * A Xamarin.Forms content view that exposes a bindable ParentContext property, so that XAML can
 * hand the item a ChiTietTauPageViewModel in addition to its own binding context.
 */
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Controls.SoDoToa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sodotoa_item : ContentView
    {
        /// <summary>
        /// Stored as object with a null default, but the typed wrapper below casts on get, so any
        /// bound value must be a ChiTietTauPageViewModel or null.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(propertyName: "ParentContext", returnType: typeof(object), declaringType: typeof(object), defaultValue: null, defaultBindingMode: BindingMode.OneWay, propertyChanged: OnParentContextPropertyChanged);

        public sodotoa_item()
        {
            InitializeComponent();
        }

        public ChiTietTauPageViewModel ParentContext
        {
            get { return (ChiTietTauPageViewModel)GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }

        private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Null and unchanged values are skipped; otherwise the value is cast and written back
            // through the typed setter.
            if (newValue != oldValue && newValue != null)
            {
                (bindable as sodotoa_item).ParentContext = (ChiTietTauPageViewModel)newValue;
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }
    }
}
