/*
 * Builds the page from compiled XAML, then binds it to a DanhSachTauViewModel that receives this
 * page's Navigation so it can push or pop pages.
 */
namespace AppBanVe.TimVe.Views
{
    using FFImageLoading.Forms;

    using Header.Common;
    using Header.Common.Models;

    using Common.GlobalServices;

    using AppBanVe.TimVe.ViewModels;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using AppBanVe.Common;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachTau : ContentPage
    {
        public DanhSachTau()
        {
            InitializeComponent();

            // Set after InitializeComponent so the XAML-created elements exist and pick up this
            // context.
            BindingContext = new DanhSachTauViewModel(Navigation);
           
        }
    }
}
