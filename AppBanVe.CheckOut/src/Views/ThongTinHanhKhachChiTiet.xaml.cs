/*
 * Xamarin.Forms page whose tap and selection handlers both clear the list view's selected item and
 * turn selection off, so no row stays highlighted.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.CheckOut.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongTinHanhKhachChiTiet : ContentPage
    {
        public ThongTinHanhKhachChiTiet()
        {
            // Builds the controls declared in the page's compiled XAML.
            InitializeComponent();
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
            (sender as ListView).SelectionMode = ListViewSelectionMode.None;
        }

        /// <summary>
        /// Nothing here sets SelectionMode back, so the list view stays unselectable afterwards.
        /// </summary>
        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
            (sender as ListView).SelectionMode = ListViewSelectionMode.None;
        }
    }
}
