/*
 * A list cell built from compiled XAML that exposes a bindable ParentContext property holding a
 * ChiTietTauPageViewModel.
 */
using AppBanVe.Common.Models;
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sodotoa_ngoimemA2T : ViewCell
    {
        /// <summary>
        /// The default is null, so ParentContext stays null until a binding or setter supplies a
        /// view model.
        /// </summary>
        public static readonly BindableProperty
        ParentContextProperty =
        BindableProperty.Create(
          "ParentContext",
          typeof(ChiTietTauPageViewModel),
          typeof(sodotoa_ngoimemA2T),
          null, propertyChanged: OnParentContextPropertyChanged);
        public sodotoa_ngoimemA2T()
        {
            // Builds the cell's visual tree from XAML.
            InitializeComponent();
        }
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
            // Null and unchanged values are ignored; otherwise the new view model is written back
            // through the cell's ParentContext setter.
            if (newValue != oldValue && newValue != null)
            {
                (bindable as sodotoa_ngoimemA2T).ParentContext = (ChiTietTauPageViewModel)newValue;
            }
        }
    }
}
