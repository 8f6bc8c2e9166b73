/*
 * Station-list page code-behind: it focuses the departure or arrival entry when the view model
 * sends "gadi" or "gaden", and clears list selection on tap or select.
 */
using AppBanVe.TimVe.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachGa : ContentPage
    {
        public DanhSachGa()
        {
            InitializeComponent();

            // The string payload is ignored; awaiting the delay makes Focus run in a later
            // continuation, not inside the sender's Send call.
            MessagingCenter.Subscribe<DanhSachGaPageViewModel, string>(this, "gadi", async (sender, data) =>
            {
                await Task.Delay(1);
                txtGaDi.Focus();
            });
            MessagingCenter.Subscribe<DanhSachGaPageViewModel, string>(this, "gaden", async (sender, data) =>
            {
                await Task.Delay(1);
                txtGaDen.Focus();
            });
        }

        /// <summary>
        /// Clearing SelectedItem removes the highlight; SelectionMode stays None afterward, as this
        /// class never restores it.
        /// </summary>
        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
            (sender as ListView).SelectionMode = ListViewSelectionMode.None;
        }

        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
            (sender as ListView).SelectionMode = ListViewSelectionMode.None;
        }
    }
}
