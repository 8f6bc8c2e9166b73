/*
 * Checks the sales reports and the other-receipts screens by driving the host UI through
 * HostRunner (aliased R), tapping, typing and picking controls by text or name. Record is the
 * shared path: sign in, open VeBoSungPage, fill a receipt for a known sold ticket, confirm that
 * payment was taken, and read the new receipt's id from the dialog. Tests built on it check the
 * backend's stored receipt, reprinting and sharing, and the receipts report. The quick-report test
 * sells first and signs in afterwards, so the report period covers the sale. The final theory
 * calls Utils.So2Chu directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AppBanVe.Report.ViewModels;
using AppBanVe.VeBoSung;
using AppBanVe.VeBoSung.ViewModels;
using Xamarin.Essentials;
using Xunit;
using static AppBanVe.Tests.AppFixture;
using R = AppBanVe.Host.HostRunner;

namespace AppBanVe.Tests
{
    // Sales reports (AppBanVe.Report), other receipts and payments (AppBanVe.VeBoSung).
    [Collection("app")]
    public class ReportsTests
    {
        readonly AppFixture app;
        public ReportsTests(AppFixture app) => this.app = app;

        [Fact]
        public async Task Quick_report_of_the_day_shows_a_sale_made_just_before_with_its_customer_share_and_tickets()
        {
            await app.LoginOk();
            var code = await app.Sell(1, true);
            await app.LoginOk(); // the tabs, and the report's period, start after the sale
            await R.Tap("Báo cáo");
            var vm = await ViewModel<BaoCaoNhanhPageViewModel>();
            // XEM loads the day's figures, and the wait ends once a ticket sold is counted.
            await R.Tap("XEM");
            await WaitUntil(() => vm.TongVeBan > 0);
            await R.Tap("CHI TIẾT");
            var kh = await ViewModel<DanhSachVeBanKhachHangPageViewModel>();
            await WaitUntil(() => kh.Bookings.Any(x => x.BookingCode == code));
            var b = kh.Bookings.Single(x => x.BookingCode == code);
            Assert.Equal(("Tran Van Binh", 1), (b.HoTen, b.SoVeBan));
            await Ui(() => kh.ShareCommand.Execute(b));
            Assert.Contains("Mã đặt chỗ: " + code + "\nNgười mua: Tran Van Binh", Share.Shared.Last());
            await Ui(() => kh.ItemSelectedCommand.Execute(b));
            var ct = await ViewModel<DanhSachVeBanChiTietPageViewModel>();
            await WaitUntil(() => ct.DSVeBan.Count == 1);
            await R.Tap("DANH SÁCH VÉ");
            // The ticket list's screen text must include the backend's ticket id for the sale.
            Assert.Contains("Mã vé: " + app.State.Bookings[code].TicketIds[0], await R.Show());
        }

        // nvhanoi records 50,000 đ for the sold ticket 1161301012, confirming its invoice; returns the receipt's id.
        async Task<string> Record()
        {
            await app.LoginOk();
            await Navigate("VeBoSungPage");
            // Picks the first receipt type in the list.
            await R.Pick("pkLoaiVeBoSung", 0);
            await R.Type("txtTienThu", "50");
            await R.Type("txtMaVe", "1161301012");
            // As the refusal test shows, tapping txtSoVe after typing a ticket code makes the form
            // look the ticket up. Here the found ticket is accepted with "Xác nhận".
            await R.Tap("txtSoVe");
            await R.Tap("Xác nhận");
            await R.Type("txtSoVe", "1");
            await R.Tap("Đồng ý");
            await Answer("Đã thu/chi đủ tiền");
            // The id is the text after "ID thu/chi khác: " with the closing bracket trimmed.
            var id = (await Dialog()).Message.Split("ID thu/chi khác: ")[1].TrimEnd(')');
            await Answer("Tiếp tục");
            // Waits until the printed receipt shows the id with its BS prefix.
            await R.WaitFor("ID Biên lai: BS" + id);
            return id;
        }

        [Fact]
        public async Task G10_user_records_a_receipt_for_a_sold_ticket()
        {
            var id = await Record();
            // The backend keeps receipts keyed by the numeric id.
            var saved = app.State.VeBoSung[long.Parse(id)];
            // The amount is stored in thousands (50), with the sold ticket, its original invoice
            // and its buyer.
            Assert.Equal((1161301012L, 5000001L, 50, "Phạm Văn Dũng"), (saved.TicketID, saved.InvoiceMasterIDGoc, saved.TienThu, saved.NguoiMua));
            Assert.Contains("Năm mươi nghìn đồng chẵn", await R.Show());

            // the next receipt, with no ticket, has no original invoice
            await R.Tap("THOÁT");
            await R.Tap("Mác tàu, ngày xuất phát");   // the train box that the ticket ticked
            await R.Type("txtTienThu", "20");
            await R.Type("txtSoVe", "1");
            await R.Type("txtNguoiMua", "Nguyễn Văn Cường");
            await R.Type("txtLyDo", "Thu thêm");
            await R.Tap("Đồng ý");
            await Answer("Đã thu/chi đủ tiền");
            var next = (await Dialog()).Message.Split("ID thu/chi khác: ")[1].TrimEnd(')');
            await Answer("Tiếp tục");
            var nextSaved = app.State.VeBoSung[long.Parse(next)];
            // A receipt without a ticket stores a null ticket and invoice id 0.
            Assert.Equal(((long?)null, 0L), (nextSaved.TicketID, nextSaved.InvoiceMasterIDGoc));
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
            // A share entry reads "title: path", so the part after ": " is the picture's file,
            // read here as text.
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
            // The report shows the amount in đồng (50 thousands become 50000), with the
            // BS-prefixed voucher number.
            Assert.Equal((50000, "Thu", "BS" + id), (row.SoTien, row.LoaiThuChi, row.SoCT));
            // the end date picked as today while the start keeps the time of opening
            await Ui(() => { vm.NgayKetThuc = DateTime.Today; vm.TraTimCommand.Execute(); });
            // No dialog appears, so the query with these two dates is accepted.
            await R.Settle();
            Assert.Empty(AppBanVe.Host.HostPlatform.Dialogs);
            // A single past day with no receipts hides the list.
            await Ui(() => { vm.NgayBatDau = vm.NgayKetThuc = new DateTime(2024, 5, 20); vm.TraTimCommand.Execute(); });
            await WaitUntil(() => vm.IsNotShowDanhSach);
        }

        [Fact]
        public async Task Receipt_form_refuses_unknown_ticket_and_unissued_invoice()
        {
            await app.LoginOk();
            await Navigate("VeBoSungPage");
            // The second receipt type is used for both refusals.
            await R.Pick("pkLoaiVeBoSung", 1);
            await R.Type("txtMaVe", "99999999");
            await R.Tap("txtSoVe");
            Assert.StartsWith("Không có vé nhập bổ sung", (await Dialog()).Message);
            await Answer("Đóng thông báo");
            // This ticket exists but has no invoice number yet, so it is refused with a different
            // message.
            await R.Type("txtMaVe", "7168802030");
            await R.Tap("txtSoVe");
            Assert.Contains("chưa có số hóa đơn", (await Dialog()).Message);
        }

        // The receipt's amount in words (TienThu thousands times 1000, up to 2.1 billion).
        [Theory]
        [InlineData(15000, "Mười lăm nghìn đồng chẵn")]
        [InlineData(21000, "Hai mươi mốt nghìn đồng chẵn")]
        [InlineData(1005, "Một nghìn không trăm lẻ năm đồng")]
        [InlineData(2100000000, "Hai tỉ, một trăm triệu đồng chẵn")]
        public void AmountInWords(long amount, string words) => Assert.Equal(words, Utils.So2Chu(amount));
    }
}
