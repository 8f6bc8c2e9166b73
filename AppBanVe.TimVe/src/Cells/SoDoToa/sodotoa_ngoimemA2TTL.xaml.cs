/*
 * A list cell that builds its layout from XAML and exposes a ParentContext bindable property,
 * defaulting to two-way binding, so the enclosing page's view model can be passed in.
 */
using AppBanVe.TimVe.ViewModels;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    public partial class sodotoa_ngoimemA2TTL : ViewCell
	{
        /// <summary>
        /// Registered with object as its value type, so any value is accepted when set; only the
        /// typed getter below casts it.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
                        BindableProperty.Create("ParentContext",
                                typeof(object),
                                typeof(object),
                                defaultBindingMode: BindingMode.TwoWay,
                                propertyChanged: OnParentContextPropertyChanged);

        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(sodotoa_ngoimemA2TTL));
            // The lookup runs after LoadFromXaml because the named element cov exists only once
            // the XAML has been loaded.
            cov = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ViewCell>(this, "cov");
        }

        public ChiTietTauPageViewModel ParentContext
        {
            // An explicit cast, so reading fails if the stored value is not a
            // ChiTietTauPageViewModel; null passes through.
            get { return (ChiTietTauPageViewModel)GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }

        static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        public sodotoa_ngoimemA2TTL()
        {
            InitializeComponent();
        }
    }
}
