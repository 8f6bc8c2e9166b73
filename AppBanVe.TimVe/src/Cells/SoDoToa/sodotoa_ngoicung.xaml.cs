/*
 * Defines a XAML-built list cell with a bindable ParentContext that carries the page view model,
 * so bindings inside the cell can reach data beyond the row's own item.
 */
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace AppBanVe.TimVe.Cells.SoDoToa {
  public partial class sodotoa_ngoicung : ViewCell {
    /// <summary>
    /// Defaults to null and binds one-way; the change callback is empty, so setting the value only
    /// stores it.
    /// </summary>
    public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext", typeof(object), typeof(object), null, BindingMode.OneWay, null, OnParentContextPropertyChanged, null, null, null);

    void __InitComponentRuntime () {
      global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof(global::AppBanVe.TimVe.Cells.SoDoToa.sodotoa_ngoicung));
      // FindByName works only after LoadFromXaml has built the element tree.
      cov = (global::Xamarin.Forms.ViewCell)this.FindByName ("cov");
    }

        public ChiTietTauPageViewModel ParentContext
        {
            // The cast throws if a non-null value of another type was bound.
            get { return (ChiTietTauPageViewModel)GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }

        static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        public sodotoa_ngoicung()
        {
            InitializeComponent();
        }
    }
}
