/*
 * Defines a Xamarin.Forms page whose layout comes entirely from its compiled XAML markup.
 */
using Infra.Common.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Infra.PhotoCamera.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectMediaFile : ContentPage
    {
        public SelectMediaFile()
        {
            // Builds the XAML-declared controls; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
