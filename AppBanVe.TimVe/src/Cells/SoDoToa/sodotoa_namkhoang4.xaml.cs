/*
 * A list cell whose layout comes from compiled XAML and which carries a bindable ParentContext
 * holding a ChiTietTauPageViewModel, kept separate from the row's own binding context.
 */
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace AppBanVe.TimVe.Cells.SoDoToa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sodotoa_namkhoang4 : ViewCell
    {
        public sodotoa_namkhoang4()
        {
            // Builds the XAML-defined content, so it must run before anything in the cell is used.
            InitializeComponent();
        }
        public ChiTietTauPageViewModel ParentContext
        {
            get { return (ChiTietTauPageViewModel)GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }
        /// <summary>
        /// Defaults to null until a value is bound or set.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
            BindableProperty.Create(propertyName: nameof(ParentContext), returnType: typeof(ChiTietTauPageViewModel), declaringType: typeof(sodotoa_namkhoang4), defaultValue: default(ChiTietTauPageViewModel),
                propertyChanged: OnParentContextPropertyChanged);

        static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Null values and unchanged references are ignored.
            if (newValue != oldValue && newValue != null)
            {
                (bindable as sodotoa_namkhoang4).ParentContext = (ChiTietTauPageViewModel)newValue;
            }
        }
    }

}
