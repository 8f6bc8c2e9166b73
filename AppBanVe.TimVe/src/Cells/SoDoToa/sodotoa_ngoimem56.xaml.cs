/*
 * A list cell that builds its layout from compiled XAML and has a bindable ParentContext property,
 * so the cell can hold the page's ChiTietTauPageViewModel alongside its own item binding context.
 */
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sodotoa_ngoimem56 : ViewCell
    {
        public sodotoa_ngoimem56 ()
        {
            // Builds the controls declared in the paired XAML.
            InitializeComponent();

        }

        /// <summary>
        /// Registered under the name ParentContext so XAML can bind to it; each change runs
        /// OnParentContextPropertyChanged.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(propertyName: "ParentContext", returnType: typeof(ChiTietTauPageViewModel), declaringType: typeof(Cells.SoDoToa.sodotoa_ngoimem56), propertyChanged: OnParentContextPropertyChanged);

        public ChiTietTauPageViewModel ParentContext
        {
            get { return (ChiTietTauPageViewModel)GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }

       
        private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != oldValue)
            {
                // A null value is already stored by SetValue before this callback runs.
                if (newValue != null)
                {
                    (bindable as Cells.SoDoToa.sodotoa_ngoimem56).ParentContext = (ChiTietTauPageViewModel)newValue;
                }
            }
        }
    }

}
