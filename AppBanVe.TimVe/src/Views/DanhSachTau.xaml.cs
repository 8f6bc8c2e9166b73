/*
 * Code-behind for a page whose list handlers clear any tapped or selected item and switch that
 * list to no-selection mode, so rows stay unhighlighted.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachTau : ContentPage
    {
        public DanhSachTau()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Casts sender to ListView, then clears the selected item before disabling selection.
        /// </summary>
        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
            (sender as ListView).SelectionMode = ListViewSelectionMode.None;
        }

        /// <summary>
        /// Repeats the tapped handler's reset, so selection is cleared whichever event arrives.
        /// </summary>
        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
            (sender as ListView).SelectionMode = ListViewSelectionMode.None;
        }
    }
}
