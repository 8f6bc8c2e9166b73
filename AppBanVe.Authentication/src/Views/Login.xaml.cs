/*
 * Xamarin.Forms page code-behind whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.Authentication.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        public Login()
        {
            // Builds the XAML-defined controls, so it must run before code uses them.
            InitializeComponent();
        }
    }
}
