using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sodotoa_namkhoang4_An22L : ViewCell
    {
        /// <summary>
        /// Bindable so the cell's XAML can receive the train details screen's view model through a
        /// binding. It stays null until that binding supplies one.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(propertyName: nameof(ParentContext), returnType: typeof(ViewModels.ChiTietTauPageViewModel), declaringType: typeof(sodotoa_namkhoang4_An22L), defaultValue: default(ViewModels.ChiTietTauPageViewModel), propertyChanged: null);
        public ViewModels.ChiTietTauPageViewModel ParentContext
        {
            get { return (ViewModels.ChiTietTauPageViewModel)GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }
        private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != oldValue && newValue != null)
            {
                (bindable as sodotoa_namkhoang4_An22L).ParentContext = (ViewModels.ChiTietTauPageViewModel)newValue;
            }
        }
        public sodotoa_namkhoang4_An22L()
        {
            // Builds the seat map declared in XAML. It must run before any element in it is used.
            InitializeComponent();
        }
    }
}
