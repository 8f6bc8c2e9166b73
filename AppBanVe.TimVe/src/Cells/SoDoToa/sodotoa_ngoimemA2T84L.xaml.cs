/*
 * A ViewCell built from its compiled XAML that exposes a bindable ParentContext property, typed as
 * ChiTietTauPageViewModel, which markup can bind or read.
 */
using AppBanVe.TimVe.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sodotoa_ngoimemA2T84L : ViewCell
    {
        public ChiTietTauPageViewModel ParentContext
        {
            get { return (ChiTietTauPageViewModel)GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }

        /// <summary>
        /// Registered with no default value, so ParentContext stays null until a binding or caller
        /// sets it; each change runs OnParentContextPropertyChanged.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
            BindableProperty.Create(nameof(ParentContext), typeof(ChiTietTauPageViewModel), typeof(sodotoa_ngoimemA2T84L),
                propertyChanged: OnParentContextPropertyChanged);

        private static void OnParentContextPropertyChanged(BindableObject bindable, Object oldValue, Object newValue)
        {
            // Null values and an unchanged reference are ignored; otherwise the new value is
            // written back through the setter onto the same cell.
            if (newValue != null && newValue != oldValue)
            {
                (bindable as sodotoa_ngoimemA2T84L).ParentContext = (ChiTietTauPageViewModel)newValue;
            }
        }

        public sodotoa_ngoimemA2T84L()
        {
            InitializeComponent();
        }
    }
}
