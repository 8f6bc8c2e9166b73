/*
 * A list cell whose layout comes from compiled XAML and which exposes a bindable ParentContext
 * holding a ChiTietTauPageViewModel. A page can hand its view model to each cell this way,
 * alongside the row's own binding context.
 */
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sodotoa_namkhoang4_An24LV2 : ViewCell
    {
        /// <summary>
        /// Registered with no default value, so ParentContext stays null until a binding or setter
        /// supplies one.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
          BindableProperty.Create(propertyName: nameof(ParentContext),
            returnType: typeof(ChiTietTauPageViewModel),
            declaringType: typeof(sodotoa_namkhoang4_An24LV2),
            propertyChanged: OnParentContextPropertyChanged);

        public ChiTietTauPageViewModel ParentContext
        {
            get { return (ChiTietTauPageViewModel)GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }

        private static void OnParentContextPropertyChanged(
       BindableObject bindable, object oldValue, object newValue)
        {
            // Null and unchanged values are ignored.
            if (newValue != oldValue && newValue != null)
            {
                (bindable as sodotoa_namkhoang4_An24LV2).ParentContext =
                    (ChiTietTauPageViewModel)newValue;
            }
        }
        public sodotoa_namkhoang4_An24LV2()
        {
            // Builds the cell's views from the XAML markup.
            InitializeComponent();
        }
    }
}
