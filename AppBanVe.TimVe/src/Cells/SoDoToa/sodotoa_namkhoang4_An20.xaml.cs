/*
 * A Xamarin.Forms list cell whose layout comes from compiled XAML and which exposes a bindable
 * ParentContext holding a ChiTietTauPageViewModel, separate from the cell's own item.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppBanVe.TimVe.ViewModels;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sodotoa_namkhoang4_An20 : ViewCell
    {
        #region Binding parent page context
        /// <summary>
        /// One-way binding, so values flow from the source into the cell; each change calls
        /// OnParentContextPropertyChanged.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty
            = BindableProperty.Create("ParentContext",
            typeof(ChiTietTauPageViewModel),
            typeof(sodotoa_namkhoang4_An20),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnParentContextPropertyChanged);

        public ChiTietTauPageViewModel ParentContext
        {
            get { return (ChiTietTauPageViewModel)GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }

        private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Null values and unchanged references are skipped; otherwise the new value is
            // assigned back through the ParentContext setter.
            if (newValue != oldValue && newValue != null)
            {
                ((bindable as sodotoa_namkhoang4_An20)).ParentContext = (ChiTietTauPageViewModel)newValue;
            }
        }
        #endregion

        public sodotoa_namkhoang4_An20()
        {
            // Builds the XAML-defined content.
            InitializeComponent();

        }
    }
}
