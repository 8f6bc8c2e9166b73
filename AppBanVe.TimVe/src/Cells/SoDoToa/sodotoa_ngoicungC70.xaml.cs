using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sodotoa_ngoicungC70 : ViewCell
    {
        //nếu muốn gán value cho 1 thằng bindable thì phải khai báo như thế này
        //cái này sẽ cho phép binding ParentContext vào một cái Value trong page cha
        public static readonly BindableProperty ParentContextProperty =
            BindableProperty.Create("ParentContext",
                typeof(ChiTietTauPageViewModel),
                typeof(sodotoa_ngoicungC70),
                propertyChanged: OnParentContextPropertyChanged);
        /// <summary>
        /// Runs after the bindable value has changed, so writing newValue back hands SetValue the
        /// value already stored.
        /// </summary>
        private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Compares references; a null context is not written back.
            if (newValue != oldValue && newValue != null)
            {
                (bindable as sodotoa_ngoicungC70).ParentContext = (ChiTietTauPageViewModel)newValue;
            }
        }
        /// <summary>
        /// Bindings set ParentContextProperty directly and skip this wrapper, so the accessors must
        /// only call GetValue and SetValue.
        /// </summary>
        public ChiTietTauPageViewModel ParentContext
        {
            get { return (ChiTietTauPageViewModel)GetValue(ParentContextProperty); }

            set
            {
                SetValue(ParentContextProperty, value);
            }
        }
        public sodotoa_ngoicungC70()
        {
            InitializeComponent();
        }
    }
}
