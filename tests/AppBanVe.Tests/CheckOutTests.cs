using System;
using System.Linq;
using System.Threading.Tasks;
using AppBanVe.Backend;
using AppBanVe.CheckOut.ViewModels;
using AppBanVe.Common.Helpers;
using AppBanVe.Common.Models;
using AppBanVe.TimVe.ViewModels;
using Prism.Navigation;
using Xunit;
using static AppBanVe.Host.HostRunner;
using static AppBanVe.Tests.AppFixture;

namespace AppBanVe.Tests;

/// <summary>Checkout (AppBanVe.CheckOut): seats held on ChiTietTau sold through ThongTinHanhKhach and its pages.</summary>
[Collection("app")]
public class CheckOutTests
{
    readonly AppFixture app;
    /// <summary>
    /// xUnit passes the one AppFixture of the "app" collection, so every test here uses the same
    /// app and backend.
    /// </summary>
    public CheckOutTests(AppFixture app) => this.app = app;

    // Holds n seats on the first train Hà Nội - Vinh in 15 days, taps OK: the passengers page, priced.
    async Task<ThongTinHanhKhachViewModel> Passengers(int n)
    {
        await app.LoginOk();
        (Settings.IsKhuHoi, Settings.NgayDi, Settings.GaDi, Settings.GaDen) = (false, DateTime.Today.AddDays(15), new DMGa { MaGa = "HNO" }, new DMGa { MaGa = "VIN" });
        await Navigate("DanhSachTau", new NavigationParameters { { "input", new AppBanVe.Common.Dto.TimKiemTauInput { MaGaDi = "HNO", MaGaDen = "VIN", NgayDi = Settings.NgayDi } } });
        var l = await ViewModel<DanhSachTauPageViewModel>();
        // The train list loads asynchronously, so the first train is picked only once the list is
        // non-empty.
        await WaitUntil(() => l.DanhSachTau?.Count > 0);
        await Ui(() => l.ItemSelectedCommand.Execute(l.DanhSachTau[0]));
        var map = await ViewModel<ChiTietTauPageViewModel>();
        // Seats are tapped only after the coach's seats have loaded and IsLoading is false, so no
        // tap races the load.
        await WaitUntil(() => map.ToaXeHienTai?.Chos?.Count > 0 && !map.IsLoading);
        // Empty seats are chosen up front, then held one at a time, each waiting for that seat's
        // Task before the next tap; with fewer than n empty seats, fewer are held and the wait
        // below times out.
        foreach (var c in map.ToaXeHienTai.Chos.Where(c => c.Status.Status == (short)SeatStatus.Empty).Take(n).ToList())
        { await Ui(() => map.ChonChoCommand.Execute(c)); await WaitUntil(() => c.Task.IsCompleted); }
        await Ui(() => map.OkCommand.Execute());
        var vm = await ViewModel<ThongTinHanhKhachViewModel>();
        // n passengers alone is not enough: every outbound ticket's ListKhuyenMai must also be
        // loaded before the page counts as priced.
        await WaitUntil(() => vm.DanhSachHK.Count == n && vm.DanhSachHK.All(h => h.VeChieuDi.ListKhuyenMai != null));
        return vm;
    }

    static void Fill(ThongTinHanhKhachViewModel vm, bool buyer = true)
    {
        // ?? keeps values already entered; the document number ends in the seat number, so seat 12
        // gives "038099012" and passengers differ.
        foreach (var h in vm.DanhSachHK) (h.HoTen, h.SoGiayTo) = (h.HoTen ?? "Le Van Cuong", h.SoGiayTo ?? "0380990" + h.VeChieuDi.ChoSo);
        // Pass buyer false when the booking person was already filled through the buyer form.
        if (buyer) (vm.NguoiDatVe.HoTen, vm.NguoiDatVe.SoGiayTo, vm.NguoiDatVe.Mobile) = ("Nguyen Van An", "012345", "0912345678");
    }

    static async Task<string> Message()
    {
        // The top dialog's text is read first, then it is answered with its first button, so
        // single-button notices work too.
        var m = (await Dialog()).Message;
        await AppFixture.Answer((await Dialog()).Buttons[0]);
        return m;
    }

    static async Task Fields(params string[] f)
    {
        // Arguments come in label, text pairs, and each text goes into the "Nhập <label>..." box;
        // an odd count throws IndexOutOfRangeException on the last label.
        for (int i = 0; i < f.Length; i += 2) await Type("Nhập " + f[i] + "...", f[i + 1]);
    }

    static async Task AdultTicket(string id)
    {
        // Typing starts only once the adult-ticket prompt is on screen.
        await WaitFor("Mã vé người lớn chiều đi");
        await Fields("mã vé người lớn chiều đi", id);
        await Tap("btnOk");
    }

    // Confirms the cash and waits for the result popup; the backend charges what the app showed.
    async Task<Booking> Confirm(ThongTinHanhKhachViewModel vm, string adult = null)
    {
        // The total is read before OK, so the later checks compare against what the user was
        // shown.
        var total = vm.TongTienText;
        await Ui(() => vm.OkCommand.Execute());
        if (adult != null) await AdultTicket(adult);
        Assert.Contains(total, (await Dialog()).Message);
        await AppFixture.Answer("Tiếp tục");
        Assert.Contains(vm.NguoiDatVe.BookingCode, await WaitFor("tạo thành công"));
        var b = app.State.Bookings[vm.NguoiDatVe.BookingCode];
        // The backend keeps amounts in thousands: a sum of 350 becomes 350000, shown as "350,000
        // đ" under a culture whose group separator is a comma.
        Assert.Equal(total, (CheckOutRoutes.TicketsOf(app.State, b).Sum(t => t.TienThu) * 1000).ToString("#,###,###") + " đ");
        return b;
    }

    [Fact]
    public async Task Sale_of_two_held_seats_with_buyer_and_invoice_forms_is_issued_and_sold()
    {
        var vm = await Passengers(2);
        await Ui(() => vm.ChonNhapThongTinNguoiMuaCommand.Execute());
        // The command may open the list of saved buyers first; tapping add there reaches the same
        // detail form.
        if (await CurrentPage() is AppBanVe.CheckOut.Views.DanhSachThongTinNguoiMua) await Tap("Thêm thông tin người đặt vé");
        var buyer = await ViewModel<ThongTinNguoiMuaChiTietViewModel>();
        // "an@" is meant to fail the email check; the corrected address follows.
        await Fields("họ tên", "Nguyen Van An", "số giấy tờ", "012345", "số điện thoại", "0912345678", "email", "an@");
        await Ui(buyer.OkCommand.Execute);
        Assert.StartsWith("Email không đúng", await Message());
        await Fields("email", "an@example.vn");
        await Ui(buyer.OkCommand.Execute);
        await Tap("Lấy hóa đơn");
        // This nine-digit tax code is refused; the ten-digit one below passes, as in the TaxCode
        // theory.
        await Fields("tên công ty", "Cong ty ABC", "mã số thuế", "010123456", "địa chỉ", "1 Le Duan, Ha Noi");
        await Tap("Xác nhận");
        Assert.StartsWith("Mã số thuế nhập không đúng", await Message());
        await Fields("mã số thuế", "0101234567");
        await Tap("Xác nhận");
        // buyer: false because the booking person came from the buyer form.
        Fill(vm, buyer: false);
        var b = await Confirm(vm);
        // Both tickets must be issued (Status 1), carry the passenger name and have a PDF.
        Assert.Equal(2, CheckOutRoutes.TicketsOf(app.State, b).Count(t => t.Status == 1 && t.HoTen == "Le Van Cuong" && t.PDFUrl != null));
        var hd = app.State.Invoices[b.InvoiceId];
        Assert.Equal(("an@example.vn", "Cong ty ABC", "0101234567"), (b.Person.Email, hd.CongTy, hd.MST));
    }

    [Fact]
    public async Task Best_promotion_applied_and_another_chosen_is_what_the_backend_charges()
    {
        var vm = await Passengers(1);
        var ve = vm.DanhSachHK[0].VeChieuDi;
        // The route promotion takes 20 off: with GiaVe 300 and BaoHiem 1, TienThu is 281.
        Assert.Equal(("Ưu đãi tuyến Hà Nội - Vinh", ve.GiaVe - 20 + ve.BaoHiem), (ve.KhuyenMaiApDung.TenKhuyenMai, ve.TienThu));
        await Tap("Khuyến mại: Ưu đãi tuyến Hà Nội - Vinh");
        await Tap("Giảm giá đặt vé sớm");
        // 5% of 300 is 15, so TienThu becomes 286; Math.Round rounds halves to even, so 5% of 250
        // (12.5) gives 12.
        Assert.Equal(ve.GiaVe - (int)Math.Round(ve.GiaVe * 0.05) + ve.BaoHiem, ve.TienThu);
        Fill(vm);
        await Confirm(vm);
    }

    // First passenger's page: OK without a name gets the app's message; then a name, the child type and a birth date.
    static async Task Child(ThongTinHanhKhachViewModel vm, DateTime born)
    {
        await Ui(() => vm.ChonHanhKhachCommand.Execute(vm.DanhSachHK[0]));
        // Confirming with an empty name comes first, to get the name-required message.
        await Tap("Xác nhận");
        Assert.StartsWith("Bạn cần điền đầy đủ họ và tên", await Message());
        await Fields("họ tên", "Tran Thi Binh");
        // Tapping the current type opens the choice, then the child type is picked.
        await Tap("Người lớn");
        await Tap("Trẻ em");
        await Type("dpNgaySinh", born.ToString("dd/MM/yyyy"));
        // A notice appears once the birth date is typed and must be answered before confirming.
        Assert.StartsWith("Trẻ em dưới 6 tuổi", await Message());
        await Tap("Xác nhận");
        // The passenger type code 2 is what the child choice sets.
        await WaitUntil(() => vm.DanhSachHK[0].VeChieuDi.LoaiKhach.MaPT == 2);
    }

    [Fact]
    public async Task Passenger_page_needs_a_name_and_a_type_change_recalculates_the_fare()
    {
        var vm = await Passengers(1);
        var (ve, born) = (vm.DanhSachHK[0].VeChieuDi, DateTime.Today.AddYears(-8));
        await Child(vm, born);
        // A child without an ID gets the birth date, in short date form, as the document number.
        Assert.Equal(("Tran Thi Binh", born.ToShortDateString()), (vm.DanhSachHK[0].HoTen, vm.DanhSachHK[0].SoGiayTo));
        await WaitUntil(() => ve.KhuyenMaiApDung?.TenKhuyenMai == "Giảm giá đặt vé sớm"); // the route promotion is for adults
        // The 0.0001 sends halves down: GiaVe 302 gives 75.4999, so 75, where plain rounding of
        // 75.5 gives 76. The 5% early discount then applies to the reduced price.
        int giamPT = (int)Math.Round(ve.GiaVe * 0.25 - 0.0001);
        Assert.Equal((giamPT, ve.GiaVe - giamPT - (int)Math.Round((ve.GiaVe - giamPT) * 0.05) + ve.BaoHiem), (ve.GiamGiaPT, ve.TienThu));
    }

    [Fact]
    public async Task Child_only_booking_is_refused_without_an_adult_ticket_and_accepted_with_one()
    {
        var vm = await Passengers(1);
        Fill(vm);
        // The first sale is on the same train and date, so its ticket can serve as the adult
        // ticket.
        var adult = (await Confirm(vm)).TicketIds[0].ToString();
        vm = await Passengers(1);
        await Child(vm, DateTime.Today.AddYears(-7));
        Fill(vm);
        await Ui(() => vm.OkCommand.Execute());
        await AdultTicket("1161301012"); // issued, on another train
        Assert.Contains("không cùng chuyến tàu", await Message());
        // With the real adult ticket the child booking goes through, and its one ticket has type
        // code 2.
        Assert.Equal(2, CheckOutRoutes.TicketsOf(app.State, await Confirm(vm, adult)).Single().MaPT);
    }

    [Fact]
    public async Task Chosen_payment_method_comes_back_to_checkout()
    {
        var vm = await Passengers(1);
        await Ui(() => vm.ChonPhuongThucThanhToanCommand.Execute());
        await Tap("Trả sau");
        await Tap("Xác nhận");
        // Waits until pay-later is the chosen method and the prompt to choose is hidden.
        await WaitUntil(() => vm.PhuongThucThanhToan?.MaPTTT == PhuongThucThanhToanViewModel.MaTraSau && !vm.IsShowChonPTTTText);
        await Ui(() => vm.ChonPhuongThucThanhToanCommand.Execute());
        var page = await ViewModel<PhuongThucThanhToanViewModel>();
        // Reopening the page must show the saved choice ticked.
        Assert.Equal((true, 24), (page.PhuongThucTTTraSau.IsSelected, page.Look_TS)); // comes in ticked; the pay-later hours of the system settings
    }

    /// <summary>
    /// Ten digits, optionally followed by "-" and three digits, pass; an empty string fails.
    /// </summary>
    [Theory]
    [InlineData("0101234567", true)]
    [InlineData("0101234567-001", true)]
    [InlineData("٠١٠١٢٣٤٥٦٧", false)] // Arabic-Indic digits
    [InlineData("", false)]
    public void TaxCode(string mst, bool ok) => Assert.Equal(ok, Utils.KiemTraMaSoThue(mst));
}
