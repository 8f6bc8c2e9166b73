/*
 * Page whose content comes entirely from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Infra.Common.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DetailImage : ContentPage
	{
        public DetailImage()
		{
			// Builds the XAML-declared controls before anything uses them.
			InitializeComponent();
		}


    }
}
