/*
 * Content view built from compiled XAML that exposes a bindable ParentContext carrying a
 * ChiTietTauPageViewModel to its bindings; the getter casts, so a bound value of any other type
 * throws when read.
 */
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Controls.SoDoToa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class sodotoa_item_up : ContentView
	{
        public sodotoa_item_up()
		{
            InitializeComponent();
		}

        /// <summary>
        /// Registered with object as its type and TwoWay as its default mode, so writes made from
        /// the view flow back to the bound source.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(
          propertyName: nameof(ParentContext),
          returnType: typeof(object),
          declaringType: typeof(object),
          defaultValue: default(object),
          defaultBindingMode: BindingMode.TwoWay,
          propertyChanged: OnParentContextPropertyChanged);
        public ChiTietTauPageViewModel ParentContext
        {
            get { return (ChiTietTauPageViewModel)GetValue(ParentContextProperty); }
            set
            {
                SetValue(ParentContextProperty, value);
            }
        }
        static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Null and unchanged values are skipped; any other new value is written back through
            // the typed setter.
            if (newValue != oldValue && newValue != null)
            {
                View view = bindable as View;
                if (view != null)
                    (view as sodotoa_item_up).ParentContext = (ChiTietTauPageViewModel)newValue;
            }
        }
    }
}
