/*
 * XAML-compiled page deriving from ChildContentPage, whose constructor only builds its
 * markup-declared controls.
 */
using Prism.Common;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Infra.Common.Views;
namespace AppBanVe.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ChildContentPage
    {
        public MenuPage()
        {
            // Creates the controls declared in the paired XAML.
            InitializeComponent();
        }
    }
}
