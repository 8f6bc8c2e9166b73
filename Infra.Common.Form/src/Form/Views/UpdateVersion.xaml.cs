/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Infra.Common.Form.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateVersion : ContentPage
    {
        /// <summary>
        /// Builds the controls declared in the page's XAML.
        /// </summary>
        public UpdateVersion() => InitializeComponent();
    }
}
