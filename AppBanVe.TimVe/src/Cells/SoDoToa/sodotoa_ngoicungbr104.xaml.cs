/*
 * A ViewCell whose layout is built from XAML when it is constructed. It exposes a bindable
 * ParentContext property that stores a ChiTietTauPageViewModel in the cell's bindable store,
 * separate from its BindingContext.
 */
using AppBanVe.TimVe.ViewModels;
using AppBanVe.TimVe.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    public partial class sodotoa_ngoicungbr104 : ViewCell
    {
        public static readonly BindableProperty ParentContextProperty
           = BindableProperty.Create("ParentContext",
                                     typeof(object),
                                     typeof(object),
                                     default(object),
                                     propertyChanged: OnParentContextPropertyChanged);

        /// <summary>
        /// Inflates the cell from its XAML, then fetches the element named cov; the lookup only
        /// works after loading.
        /// </summary>
        private void __InitComponentRuntime()
        {
            this.LoadFromXaml(typeof(sodotoa_ngoicungbr104));
            cov = this.FindByName<ViewCell>("cov");
        }

        public ChiTietTauPageViewModel ParentContext
        {
            // Values set or bound here must be ChiTietTauPageViewModel or null, or this cast
            // throws.
            get { return (ChiTietTauPageViewModel)GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }

        static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        public sodotoa_ngoicungbr104()
        {
            InitializeComponent();
        }
    }
}
