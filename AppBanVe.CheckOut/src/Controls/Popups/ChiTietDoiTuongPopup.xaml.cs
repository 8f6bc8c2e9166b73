/*
 * Displays a popup whose title is built from the given object's online name and whose body is the
 * caller's description text; tapping the back image closes the topmost popup.
 */
using AppBanVe.Common.Models;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.CheckOut.Controls.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietDoiTuongPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        public ChiTietDoiTuongPopup(PThuc doiTuong,string mota)
        {
            // Runs first so the XAML-defined labels exist before their text is set.
            InitializeComponent();
            lblTieuDe.Text = "Chi tiết đối tượng " + doiTuong.TenPTOnline;
            lblChiTietDoiTuong.Text = mota;
        }

        private async void imgback_Clicked(object sender, EventArgs e)
        {
            // Pops whichever popup is topmost, with animation.
            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
