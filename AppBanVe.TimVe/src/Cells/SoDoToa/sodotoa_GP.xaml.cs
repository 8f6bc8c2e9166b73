/*
 * A list cell built from its compiled XAML that carries a two-way bindable ParentContext holding a
 * ChiTietTauPageViewModel, separate from the cell's own BindingContext.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppBanVe.TimVe.Views;
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms.Internals;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sodotoa_GP : ViewCell
    {
        public sodotoa_GP()
        {
            InitializeComponent();
        }

        public ChiTietTauPageViewModel ParentContext
        {
            get { return (ChiTietTauPageViewModel)GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }

        /// <summary>
        /// Registered with returnType object, so the property system accepts any value, but the
        /// getter's cast then requires it to be a ChiTietTauPageViewModel or null.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
            BindableProperty.Create(
                propertyName: "ParentContext",
                returnType: typeof(object),
                declaringType: typeof(object),
                defaultValue: default(object),
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: OnParentContextPropertyChanged
            );

        /// <summary>
        /// Acts only on non-null changes and writes the same value back; because it equals the
        /// stored value, SetValue does not raise this callback again.
        /// </summary>
        private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != oldValue && newValue != null)
            {
                (bindable as sodotoa_GP).ParentContext = (ChiTietTauPageViewModel)newValue;
            }
        }
    }
}
