/*
 * Code-behind for a XAML page whose list handlers clear the current selection and switch selection
 * off, so a tapped or selected row is not left highlighted.
 */
using AppBanVe.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.CheckOut.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhuongThucThanhToan : ContentPage
    {
        public PhuongThucThanhToan()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clears the selection and turns selection off on whichever ListView raised the tap.
        /// </summary>
        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
            (sender as ListView).SelectionMode = ListViewSelectionMode.None;
        }

        /// <summary>
        /// Setting SelectedItem to null here raises ItemSelected again with no item, and this
        /// handler simply repeats the same reset.
        /// </summary>
        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
            (sender as ListView).SelectionMode = ListViewSelectionMode.None;
        }
    }
}
