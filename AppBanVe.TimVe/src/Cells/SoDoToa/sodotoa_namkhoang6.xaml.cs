/*
 * Defines a XAML-compiled list cell that exposes a bindable ParentContext typed as
 * ChiTietTauPageViewModel, so the cell's markup can reach that view model alongside the row's own
 * binding context. The value arrives through the bindable property, and a change callback runs
 * whenever a new value is stored.
 */
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sodotoa_namkhoang6 : ViewCell
    {
        /// <summary>
        /// Registers ParentContext with a null default, so until bound the getter returns null and
        /// the callback below does not act.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
        BindableProperty.Create(propertyName: nameof(ParentContext),
                              returnType: typeof(ChiTietTauPageViewModel),
                              declaringType: typeof(sodotoa_namkhoang6),
                              defaultValue: default(ChiTietTauPageViewModel),
                              propertyChanged: OnParentContextPropertyChanged);

        public ChiTietTauPageViewModel ParentContext
        {
            get
            {
                return (ChiTietTauPageViewModel)GetValue(ParentContextProperty);
            }
            set
            {
                SetValue(ParentContextProperty, value);
            }
        }

        static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Skips null values and reassignment of the same reference.
            if (newValue != oldValue && newValue != null)
            {
                var lc = bindable as sodotoa_namkhoang6;
                lc.ParentContext = ((ChiTietTauPageViewModel)newValue);
            }
        }
       
        public sodotoa_namkhoang6()
        {
            // Loads the compiled XAML, which must happen before any element declared in the markup
            // exists.
            InitializeComponent();
        }
    }
}
