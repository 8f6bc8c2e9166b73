/*
 * Shows the promotions that can apply to one passenger in a popup, marks the one currently
 * applied, and lets the user switch to another. The constructor copies the passenger's applicable
 * list into a bound collection and sets each item's selection flag. Picking an unselected item
 * makes it the applied promotion, broadcasts the passenger under "UpdateKhuyenMai" and closes the
 * popup.
 */
using AppBanVe.Common.Dto;
using AppBanVe.Common.Models;
using System;
using System.Collections.ObjectModel;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.CheckOut.Controls.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KhuyenMaiPopup
    {
        public HanhKhach HanhKhach { get; set; }
        public ObservableCollection<CalcListKhuyenMai> DanhSachKhuyenMai { get; set; }

        public KhuyenMaiPopup(HanhKhach hanhKhach)
        {
            InitializeComponent();

            HanhKhach = hanhKhach;
            // The passenger's KhuyenMaiApDung must be non-null, because its Id is read once for
            // each listed item below.
            DanhSachKhuyenMai = new ObservableCollection<CalcListKhuyenMai>(hanhKhach.ListKhuyenMaiApDung);

            foreach (var item in DanhSachKhuyenMai)
            {
                if (hanhKhach.KhuyenMaiApDung.Id == item.Id)
                {
                    item.IsSelected = true;
                }
                else
                {
                    item.IsSelected = false;
                }
            }
            lvDanhSach.ItemsSource = DanhSachKhuyenMai;
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
            (sender as ListView).SelectionMode = ListViewSelectionMode.None;
        }

        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var lv = sender as ListView;
            var selectedItem = e.SelectedItem;
            // Clearing the selection fires ItemSelected again with a null item, which the null
            // check below ignores.
            lv.SelectedItem = null;
            lv.SelectionMode = ListViewSelectionMode.None;

            if (selectedItem != null)
            {
                var khuyenmai = (CalcListKhuyenMai)selectedItem;
                // Picking the promotion that is already applied does nothing, and the popup stays
                // open.
                if (khuyenmai != null && khuyenmai.IsSelected == false)
                {
                    // Unflags the old promotion so that the list does not show two selected items.
                    HanhKhach.KhuyenMaiApDung.IsSelected = false;

                    khuyenmai.IsSelected = true;
                    HanhKhach.KhuyenMaiApDung = khuyenmai;

                    MessagingCenter.Send(this, "UpdateKhuyenMai", HanhKhach);
                    await PopupNavigation.Instance.PopAsync(true);
                }
            }
        }

        private async void ImageButton_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
