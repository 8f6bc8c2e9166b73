/*
 * Content view for one bed item that exposes a bindable ParentContext, letting XAML pass the
 * page's ChiTietTauPageViewModel down to the item.
 */
using AppBanVe.Common;
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Controls.SoDoToa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sodotoa_bed_item : ContentView
    {
        public sodotoa_bed_item ()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Registered with object as both value and declaring type, a null default and one-way
        /// binding.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
        BindableProperty.Create(
            "ParentContext",
            typeof(object),
            typeof(object), null, BindingMode.OneWay, null,
            OnParentContextPropertyChanged); 

    public ChiTietTauPageViewModel ParentContext
    { 
        // Throws InvalidCastException when the stored value isn't a ChiTietTauPageViewModel.
        get { return (ChiTietTauPageViewModel)GetValue(ParentContextProperty); }
        set { SetValue(ParentContextProperty, value); }    
    }

    static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    { 
        // Null and unchanged values are skipped.
        if (newValue != oldValue && newValue != null)         
        {
            (bindable as sodotoa_bed_item).ParentContext = (ChiTietTauPageViewModel)newValue;        
        }
    }
    }
}
