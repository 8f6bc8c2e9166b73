/*
 * A Xamarin.Forms list cell whose layout is loaded from its XAML, exposing a bindable
 * ParentContext so bindings in that layout can reach the page's ChiTietTauPageViewModel.
 */
using AppBanVe.Common.Models;
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    public partial class sodotoa_ngoimemA2THL : ViewCell
    {
        /// <summary>
        /// Mode is OneWay, so updates flow only from the bound source into this cell; changes
        /// trigger OnParentContextPropertyChanged.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(nameof(ParentContext), typeof(object), typeof(object), null, BindingMode.OneWay, null, OnParentContextPropertyChanged, null, null);

        public ChiTietTauPageViewModel ParentContext
        {
            // The property is registered as object, so any value can be stored, but reading back a
            // non-null value of another type throws InvalidCastException here.
            get { return (ChiTietTauPageViewModel)GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }

        /// <summary>
        /// The body is empty, so a new ParentContext takes effect only through bindings that read
        /// it.
        /// </summary>
        static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        public sodotoa_ngoimemA2THL()
        {
            InitializeComponent();
        }
    }
}
