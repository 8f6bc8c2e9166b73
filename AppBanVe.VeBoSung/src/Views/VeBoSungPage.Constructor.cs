/*
 * Code-behind constructor for the page, which only loads its compiled XAML layout.
 */
using Infra.Common.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.VeBoSung.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VeBoSungPage : ChildContentPage
    {
        public VeBoSungPage()
        {
            InitializeComponent();
        }
    }
}
