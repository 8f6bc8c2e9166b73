/*
 * Adds a bindable ParentContext property to this cell so a binding can supply any object and
 * trigger a change handler.
 */
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class sodotoa_ngoimemA2T : ViewCell
	{
		/// <summary>
		/// The default is null, and OnParentContextPropertyChanged runs each time the value
		/// changes.
		/// </summary>
		public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(nameof(ParentContext), typeof(object), typeof(object), default(object), propertyChanged: OnParentContextPropertyChanged);
	}
}
