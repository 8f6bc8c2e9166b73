/*
 * A XAML-compiled content view that exposes a bindable ParentContext property typed as
 * ChiTietTauPageViewModel, held separately from the view's own BindingContext.
 */
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.InputKit.Shared.Controls;
using AppBanVe.TimVe.ViewModels;

namespace AppBanVe.TimVe.Controls.SoDoToa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sodotoa_itemGP : global::Xamarin.Forms.ContentView
    {
        public sodotoa_itemGP()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered with a one-way default binding mode and a null default, so
        /// OnParentContextPropertyChanged runs whenever the stored value changes.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext"
          , typeof(object), typeof(object), (object)null, BindingMode.OneWay, null
          , new BindableProperty.BindingPropertyChangedDelegate(OnParentContextPropertyChanged), null, null, null);

        public ChiTietTauPageViewModel ParentContext
        {
            // The getter casts directly, so a value of any other type stored through the property
            // raises an InvalidCastException here.
            get { return (ChiTietTauPageViewModel)GetValue(ParentContextProperty); }
            set
            {
                SetValue(ParentContextProperty, value);
            }
        }

        private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != oldValue)
            {
                // A null new value is skipped by the callback, while the property itself still
                // holds null.
                if (newValue != null)
                {
                    var parent = bindable as sodotoa_itemGP;
                    parent.ParentContext = (ChiTietTauPageViewModel)newValue;
                }
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }
    }
}
