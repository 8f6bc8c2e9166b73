/*
 * A Xamarin.Forms list cell, laid out in compiled XAML, that exposes a page view model through a
 * bindable ParentContext property so bindings inside the cell can reach it.
 */
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sodotoa_namkhoang6_BD : ViewCell
    {
        /// <summary>
        /// The property is registered with type object, so the typed wrapper below casts on every
        /// read; OneWay lets values flow only from the binding source into the cell.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
BindableProperty.Create("ParentContext", typeof(object), typeof(object), propertyChanged: OnParentContextPropertyChanged, defaultBindingMode: BindingMode.OneWay);

        public ChiTietTauPageViewModel ParentContext
        {
            get
            {
                // A stored value of another type throws InvalidCastException here, while null
                // reads back as null.
                return (ChiTietTauPageViewModel)GetValue(ParentContextProperty);
            }
            set
            {
                SetValue(ParentContextProperty, value);
            }
        }
        static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != oldValue)
            {
                // Null is skipped, so clearing the binding never goes through the typed setter.
                if (newValue != null)
                {
                    (bindable as sodotoa_namkhoang6_BD).ParentContext = (ChiTietTauPageViewModel)newValue;
                }
            }
        }

        public sodotoa_namkhoang6_BD()
        {
            // Builds the content defined in the XAML markup.
            InitializeComponent();
        }
    }
}
