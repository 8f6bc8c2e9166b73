/*
 * A list cell whose view comes from compiled XAML and which exposes a bindable ParentContext
 * holding a ChiTietTauPageViewModel.
 */
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using AppBanVe.TimVe;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class sodotoa_ngoimemA44L : ViewCell
	{
		/// <summary>
		/// The default is null, so ParentContext stays null until a binding or setter supplies a
		/// view model; every change runs OnParentContextPropertyChanged.
		/// </summary>
		public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(nameof(ParentContext), typeof(ChiTietTauPageViewModel), typeof(sodotoa_ngoimemA44L), (ChiTietTauPageViewModel)null, propertyChanged: OnParentContextPropertyChanged);
		public ChiTietTauPageViewModel ParentContext
		{
			get => (ChiTietTauPageViewModel)GetValue(ParentContextProperty);
			set => SetValue(ParentContextProperty, value);
		}

        public sodotoa_ngoimemA44L()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The property system calls this after ParentContext changes; it skips null and
		/// reference-equal values.
		/// </summary>
		static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (newValue != oldValue && newValue != null)
				(bindable as sodotoa_ngoimemA44L).ParentContext = (ChiTietTauPageViewModel)newValue;
		}
	}
}
