/*
 * Code-behind for a Xamarin.Forms page whose paired XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.Authentication.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePassword : ContentPage
    {
        public ChangePassword()
        {
            // Builds the controls declared in the paired XAML; without this call the page shows
            // nothing.
            this.InitializeComponent();
        }
    }
}
