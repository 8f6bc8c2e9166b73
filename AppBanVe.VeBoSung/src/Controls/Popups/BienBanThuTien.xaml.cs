/*
 * Fills a popup page's labels from one VeBoSungItem when it is built, picking texts by LoaiThuChi
 * and by whether MaCT is "KHN", and stamping the current device date. The OK button pops every
 * open popup, and the share button captures the screen through a dependency service and shares the
 * resulting file.
 */
using System;
using System.Threading.Tasks;
using AppBanVe.VeBoSung.Models;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.VeBoSung.Controls.Popups
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BienBanThuTien : PopupPage
	{
		VeBoSungItem _data;
		public BienBanThuTien(VeBoSungItem data)
		{
			InitializeComponent();
			_data = data;
			// A LoaiThuChi of 2 gives the first title; any other value gives the second.
			lblTieuDe.Text = data.LoaiThuChi == 2 ? "BIÊN LAI CHI TIỀN" : "BIÊN LAI THU TIỀN";
			// Only an exact "KHN" takes the first branch here and on the city and link lines; null
			// or any other code gets the second texts.
			lblTenDonVi.Text = _data.MaCT == "KHN" ? "VẬN TẢI MIỀN BẮC" : "VẬN TẢI MIỀN NAM";
			lblTenNguoiNop.Text = _data.NguoiMua;
			lblSoCMND.Text = _data.GiayTo;
			lblCongTy.Text = data.CongTy;
			lblDiaChi.Text = _data.DiaChi;
			lblMST.Text = _data.MST;
			lblLyDo.Text = _data.LyDo;
			lblTongSoTien.Text = _data.TienThuText;
			lblTongTienChu.Text = _data.TienThuDienGiai;

			lblNgayThang.Text = (_data.MaCT == "KHN" ? "Hà Nội" : "Sài Gòn") + ", ngày " + DateTime.Now.Day + " tháng " + DateTime.Now.Month + " năm " + DateTime.Now.Year;

			lblBienLaiID.Text = "ID Biên lai: BS" + _data.ID;
			lblChuKy.Text = "Nhân viên: " + _data.TenNV;
			lblLinkTraCuuHD.Text = "- Đây không phải là hóa đơn giá trị gia tăng; để nhận HĐGTGT, quý khách vui lòng truy cập " + (_data.MaCT == "KHN" ? Infra.Common.Config.Configuration.HoaDonHN_url : Infra.Common.Config.Configuration.HoaDonSG_url);
			lblMaTraCuuHD.Text = _data.RefID;
		}
		private Task _task { get; set; }

		private async void btnOk_Clicked(object sender, EventArgs e)
		{
			await PopupNavigation.Instance.PopAllAsync();
		}

		private async void btnShare_Clicked(object sender, EventArgs e)
		{
			// The button row is hidden while capturing and shown again after either branch.
			stackButton.IsVisible = false;

			var fileName = await DependencyService.Get<Infra.Common.Form.Services.IScreenshotService>().Capture();
			// A null or empty file name counts as a failed capture and shows an alert instead of
			// sharing.
			if (!string.IsNullOrEmpty(fileName))
			{
				await Share.RequestAsync(new ShareFileRequest { File = new ShareFile(fileName) });
			}
			else
			{
				await DisplayAlert("Thông báo", "Có lỗi trong quá trình chia sẻ, vui lòng thử lại.", "Đóng thông báo");
			}

			stackButton.IsVisible = true;
		}
	}
}
