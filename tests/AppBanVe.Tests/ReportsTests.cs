using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using AppBanVe.Notification.Services;
using AppBanVe.Report.ViewModels;
using AppBanVe.VeBoSung;
using AppBanVe.VeBoSung.ViewModels;
using Prism.Ioc;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static AppBanVe.Tests.AppFixture;
using R = AppBanVe.Host.HostRunner;

namespace AppBanVe.Tests
{
    // Sales reports (009), other receipts and payments (011), notifications (008): jobs 29-34 and 37.
    [Collection("app")]
    public class ReportsTests
    {
        readonly AppFixture app;
        public ReportsTests(AppFixture app) => this.app = app;

        [Fact]
        public async Task Quick_report_of_two_sales_drills_down_to_customers_share_and_tickets()
        {
            await app.LoginOk();
            await R.Tap("Báo cáo");
            var vm = await ViewModel<BaoCaoNhanhPageViewModel>();
            await Ui(() => { vm.StartDate = new DateTime(2024, 5, 1); vm.EndDate = new DateTime(2024, 8, 31); });
            await R.Tap("XEM");
            await WaitUntil(() => vm.TongVeBan == 2); // HIST0001 and HIST0003, both sold by nvhanoi
            Assert.Equal("1,191,000 đ", vm.TongTienText);
            await R.Tap("CHI TIẾT");
            var kh = await ViewModel<DanhSachVeBanKhachHangPageViewModel>();
            await WaitUntil(() => kh.Bookings.Count == 2);
            var b = kh.Bookings.Single(x => x.BookingCode == "HIST0001");
            Assert.Equal(("Phạm Văn Dũng", 1, "1,037,000 đ"), (b.HoTen, b.SoVeBan, b.SoTienBanText));
            await Ui(() => kh.ShareCommand.Execute(b));
            Assert.Contains("Mã đặt chỗ: HIST0001\nNgười mua: Phạm Văn Dũng", Share.Shared.Last());
            await Ui(() => kh.ItemSelectedCommand.Execute(b));
            var ct = await ViewModel<DanhSachVeBanChiTietPageViewModel>();
            await WaitUntil(() => ct.DSVeBan.Count == 1);
            await R.Tap("DANH SÁCH VÉ");
            Assert.Contains("Mã vé: 1161301012", await R.Show());
        }

        // nvhanoi records 50,000 đ for the sold ticket 1161301012, confirming its invoice; returns the receipt's id.
        async Task<string> Record()
        {
            await app.LoginOk();
            await Navigate("VeBoSungPage");
            await R.Pick("pkLoaiVeBoSung", 0);
            await R.Type("txtTienThu", "50");
            await R.Type("txtMaVe", "1161301012");
            await R.Tap("txtSoVe");
            await R.Tap("Xác nhận");
            await R.Type("txtSoVe", "1");
            await R.Tap("Đồng ý");
            await Answer("Đã thu/chi đủ tiền");
            var id = (await Dialog()).Message.Split("ID thu/chi khác: ")[1].TrimEnd(')');
            await Answer("Tiếp tục");
            await R.WaitFor("ID Biên lai: BS" + id);
            return id;
        }

        [Fact]
        public async Task G10_user_records_a_receipt_for_a_sold_ticket()
        {
            var id = await Record();
            var saved = app.State.VeBoSung[long.Parse(id)];
            Assert.Equal((1161301012L, 5000001L, 50, "Phạm Văn Dũng"), (saved.TicketID, saved.InvoiceMasterIDGoc, saved.TienThu, saved.NguoiMua));
            Assert.Contains("Năm mươi nghìn đồng chẵn", await R.Show());
        }

        [Fact]
        public async Task Receipt_is_reprinted_by_its_id_and_shared()
        {
            var id = await Record();
            await R.Tap("THOÁT");
            await R.Tap("In lại biên nhận");
            await R.Type("", id);
            await Answer("Xem biên nhận");
            await R.WaitFor("ID Biên lai: BS" + id);
            await R.Tap("CHIA SẺ");
            var shot = File.ReadAllText(Share.Shared.Last().Split(": ")[1]);
            Assert.Contains("BIÊN LAI THU TIỀN", shot);
            Assert.DoesNotContain("CHIA SẺ", shot); // the buttons are hidden in the picture
        }

        [Fact]
        public async Task Receipts_report_lists_the_receipts_of_the_period()
        {
            var id = await Record();
            await R.Tap("THOÁT");
            await Navigate("BaoCaoThuChiPage");
            var vm = await ViewModel<BaoCaoThuChiPageViewModel>();
            await WaitUntil(() => vm.Data.Any(r => r.ID.ToString() == id));
            var row = vm.Data.Single(r => r.ID.ToString() == id);
            Assert.Equal((50000, "Thu", "BS" + id), (row.SoTien, row.LoaiThuChi, row.SoCT));
            await Ui(() => { vm.NgayBatDau = vm.NgayKetThuc = new DateTime(2024, 5, 20); vm.TraTimCommand.Execute(); });
            await WaitUntil(() => vm.IsNotShowDanhSach);
        }

        [Fact]
        public async Task Receipt_form_refuses_unknown_ticket_and_unissued_invoice()
        {
            await app.LoginOk();
            await Navigate("VeBoSungPage");
            await R.Pick("pkLoaiVeBoSung", 1);
            await R.Type("txtMaVe", "99999999");
            await R.Tap("txtSoVe");
            Assert.StartsWith("Không có vé nhập bổ sung", (await Dialog()).Message);
            await Answer("Đóng thông báo");
            await R.Type("txtMaVe", "7168802030");
            await R.Tap("txtSoVe");
            Assert.Contains("chưa có số hóa đơn", (await Dialog()).Message);
        }

        [Fact]
        public async Task User_without_G10_is_refused_by_the_menu_and_the_backend()
        {
            await app.LoginOk("nvsaigon");
            await R.Tap("Menu");
            var menu = await ViewModel<AppBanVe.ViewModels.MenuPageViewModel>();
            await Ui(() => menu.NavigateCommand.Execute(menu.MenuItems.First(m => m.Title == "Thu chi khác")));
            Assert.Contains("không có quyền", (await Dialog()).Message);
            await Answer("Đồng ý");
            await Navigate("VeBoSungPage");
            await R.Pick("pkLoaiVeBoSung", 3);
            await R.Type("txtSoVe", "1");
            await R.Type("txtTienThu", "20");
            await R.Type("txtNguoiMua", "Lê Bình");
            await R.Type("txtLyDo", "Hành lý");
            await R.Tap("Đồng ý");
            await Answer("Đã thu/chi đủ tiền");
            Assert.Equal("Tài khoản không có quyền lập chứng từ thu chi khác", (await Dialog()).Message);
        }

        [Fact]
        public void App_starts_with_NotificationModule()
        {
            var c = (IContainerProvider)typeof(Prism.Unity.PrismApplication).GetProperty("Container", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Application.Current);
            Assert.Same(c.Resolve<INotificationService>(), c.Resolve<INotificationService>());
        }

        // The receipt's amount in words (TienThu thousands times 1000, up to 2.1 billion).
        [Theory]
        [InlineData(15000, "Mười lăm nghìn đồng chẵn")]
        [InlineData(21000, "Hai mươi mốt nghìn đồng chẵn")]
        [InlineData(1005, "Một nghìn không trăm lẻ năm đồng")]
        [InlineData(12345678, "Mười hai triệu ba trăm bốn mươi lăm nghìn sáu trăm bảy mươi tám đồng")]
        [InlineData(1000000000, "Một tỉ đồng chẵn")]
        [InlineData(2100000000, "Hai tỉ, một trăm triệu đồng chẵn")]
        public void AmountInWords(long amount, string words) => Assert.Equal(words, Utils.So2Chu(amount));
    }
}
