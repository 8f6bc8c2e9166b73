/*
 * Code-behind for a compiled XAML page derived from ChildContentPage; construction only loads its
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Infra.Common.Views;

namespace AppBanVe.Report.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaoCaoNhanhPage : global::Infra.Common.Views.ChildContentPage
    {
        public BaoCaoNhanhPage()
        {
            // Builds the controls declared in the XAML; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
