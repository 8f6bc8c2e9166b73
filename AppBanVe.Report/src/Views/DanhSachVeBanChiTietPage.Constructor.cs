/*
 * Constructs a compiled-XAML page derived from ChildContentPage; creating it loads its declared
 * layout.
 */
using AppBanVe.Report.ViewModels;
using Infra.Common.Helpers;
using Infra.Common.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.Report.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachVeBanChiTietPage : ChildContentPage
    {
        #region Constructor && Destructor

        public DanhSachVeBanChiTietPage()
        {
            // Builds the controls declared in the XAML, so named elements are null until this call
            // returns.
            InitializeComponent();
        }

        #endregion
    }
}
