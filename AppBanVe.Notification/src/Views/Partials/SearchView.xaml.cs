/*
 * Code-behind for a Xamarin.Forms ContentView whose layout is declared in XAML.
 */
using Xamarin.Forms;

namespace AppBanVe.Notification.Views.Partials
{
	public partial class SearchView : ContentView
	{
		public SearchView()
		{
			// Builds the XAML-declared children; named elements stay null before this call.
			InitializeComponent();
		}
	}
}
