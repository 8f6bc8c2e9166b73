/*
 * A Xamarin.Forms cell whose markup is compiled ahead of time and which exposes a bindable
 * ParentContext property typed to ChiTietTauPageViewModel, so bindings in XAML can hand the cell a
 * view model.
 */
using AppBanVe.TimVe.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sodotoa_ngoimemCD : ViewCell
    {
        public sodotoa_ngoimemCD()
        {
            // Builds the elements declared in the XAML, so it must run before any of them are
            // used.
            InitializeComponent();
        }

        public ChiTietTauPageViewModel ParentContext
        {
            get { return (ChiTietTauPageViewModel)GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }
        /// <summary>
        /// No default value is given, so ParentContext starts as null until a binding sets it.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
           BindableProperty.Create(
                 propertyName: nameof(ParentContext),
                 returnType: typeof(ChiTietTauPageViewModel),
                 declaringType: typeof(sodotoa_ngoimemCD),
                 propertyChanged: OnParentContextPropertyChanged);
        /// <summary>
        /// A new non-null value is written back through the ParentContext setter, while null is
        /// left unassigned.
        /// </summary>
        private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != oldValue)
            {
                if (newValue != null)
                {
                    (bindable as sodotoa_ngoimemCD).ParentContext = (ChiTietTauPageViewModel)newValue;
                }
            }
        }
    }
}
