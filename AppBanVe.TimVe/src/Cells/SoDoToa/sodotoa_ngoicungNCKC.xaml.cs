/*
 * A Xamarin.Forms list cell that loads its XAML layout and carries a bindable ParentContext
 * holding a page view model alongside the cell's own binding context.
 */
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    public partial class sodotoa_ngoicungNCKC : ViewCell
    {
        /// <summary>
        /// Stored as object with a null default, so any value is accepted when set or bound.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext", typeof(object), typeof(object), default(object), BindingMode.OneWay,
            propertyChanged: OnParentContextPropertyChanged);

        public ChiTietTauPageViewModel ParentContext
        {
            // The getter's cast throws InvalidCastException if anything but
            // ChiTietTauPageViewModel was stored; null passes through unchanged.
            get { return (ChiTietTauPageViewModel)GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }

        static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        public sodotoa_ngoicungNCKC()
        {
            InitializeComponent();
        }
    }
}
