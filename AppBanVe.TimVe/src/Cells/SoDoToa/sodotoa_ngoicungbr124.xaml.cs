/*
 * A Xamarin.Forms list cell built from compiled XAML, exposing a bindable ParentContext that holds
 * a ChiTietTauPageViewModel separately from the cell's own BindingContext.
 */
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class sodotoa_ngoicungbr124 : ViewCell
	{
		public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(nameof(ParentContext), typeof(ChiTietTauPageViewModel), typeof(sodotoa_ngoicungbr124), null, BindingMode.Default, null, OnParentContextPropertyChanged);

		public sodotoa_ngoicungbr124 ()
		{
			// Builds the XAML-defined view tree; it must run before any element declared in the
			// XAML is used.
			InitializeComponent ();
		}

		public ChiTietTauPageViewModel ParentContext
		{
			get { return (ChiTietTauPageViewModel)GetValue(ParentContextProperty); }
			set { SetValue(ParentContextProperty, value); }
		}

		static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			// Reference comparison only; a null newValue is ignored here.
			if (newValue != oldValue && newValue != null)
			{
				(bindable as sodotoa_ngoicungbr124).ParentContext = (ChiTietTauPageViewModel)newValue;
			}
		}
	}
}
