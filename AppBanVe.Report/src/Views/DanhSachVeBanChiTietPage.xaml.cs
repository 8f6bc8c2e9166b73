/*
 * A Xamarin.Forms page that loads its compiled XAML and, on any list tap or selection, clears the
 * selection and sets the list's selection mode to None, so rows are never left highlighted.
 */
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace AppBanVe.Report.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachVeBanChiTietPage : Infra.Common.Views.ChildContentPage
    {
        public DanhSachVeBanChiTietPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles taps, while ListView_ItemSelected below handles selection changes; both reset
        /// the list the same way.
        /// </summary>
        void ListView_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
            (sender as ListView).SelectionMode = ListViewSelectionMode.None;
        }

        void ListView_ItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
            (sender as ListView).SelectionMode = ListViewSelectionMode.None;
        }
    }
}
