/*
 * Exercises the my-tickets module against sales made directly at the backend by AppFixture.Sell:
 * tab filters and local delete, PDF download and preview, the booking menu, and online return.
 * Listed switches to the tickets tab, asks the module's own service to look up a booking code with
 * the customer mobile, and waits until the tab's view model holds it. Tests then run commands on
 * the UI thread and check view-model flags, files under the storage folder, and results carried by
 * Prism events. Subscriptions use keepSubscriberReferenceAlive true, so capturing lambdas are not
 * held weakly and lost.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using AppBanVe.Common.Dto;
using AppBanVe.Common.Events;
using AppBanVe.Common.Models;
using AppBanVe.Host;
using AppBanVe.Host.Services;
using AppBanVe.MyTicket.Services;
using AppBanVe.MyTicket.ViewModels;
using Infra.Common.Events;
using Prism.Events;
using Xamarin.Forms;
using Xunit;
using static AppBanVe.Tests.AppFixture;

namespace AppBanVe.Tests
{
    /// <summary>My tickets (AppBanVe.MyTicket): list and tabs, e-tickets, booking menu, online return.</summary>
    [Collection("app")]
    public class MyTicketTests
    {
        readonly AppFixture app;
        public MyTicketTests(AppFixture app) => this.app = app;

        static IEventAggregator Events => (IEventAggregator)Application.Current.Resources["eventAggregator"];
        // the service as MyTicketModule registers it in the app's container
        static IMyTicketService Svc => ((Prism.Unity.PrismApplication)Application.Current).Container.Resolve<IMyTicketService>();

        // The tickets tab after the app looked the sale up.
        async Task<(MyTicketPageViewModel, BookingInfo)> Listed(string code)
        {
            // The second tab is taken to be the tickets tab.
            var tabs = (TabbedPage)await Ui(() => Application.Current.MainPage);
            await Ui(() => tabs.CurrentPage = tabs.Children[1]);
            var vm = await ViewModel<MyTicketPageViewModel>();
            // The service is called from the test thread and the list fills afterwards, so
            // WaitUntil polls for the booking.
            await Svc.GetBookingInfosAsync(new BookingInfoInput { bookingCode = code, mobile = Mobile });
            await WaitUntil(() => Shown(vm, code));
            // Returns the view model's own BookingInfo instance, so later checks see the flags the
            // app updates on it.
            return (vm, vm.DanhSachBooking.First(b => b.BookingPerson.BookingCode == code));
        }

        static bool Shown(MyTicketPageViewModel vm, string code) => vm.DanhSachBooking.Any(b => b.BookingPerson.BookingCode == code);

        [Fact]
        public async Task Sale_is_listed_in_its_tab_and_deleted_locally()
        {
            await app.LoginOk();
            // One paid and one unpaid sale give one booking for each filter tab.
            string paid = await app.Sell(1, true), unpaid = await app.Sell(1, false);
            var (vm, booking) = await Listed(paid);
            var (_, open) = await Listed(unpaid);
            // The paid sale lists with status 1, the unpaid with status 0.
            Assert.Equal((1, 0), (booking.Status, open.Status));
            await Ui(() => vm.TapVeChuaDiCommand.Execute());
            Assert.True(Shown(vm, paid) && !Shown(vm, unpaid));
            await Ui(() => vm.TapVeChuaThanhToanCommand.Execute());
            Assert.True(!Shown(vm, paid) && Shown(vm, unpaid));
            // Deleting the unpaid booking empties the unpaid tab, which then shows its empty
            // message.
            await Ui(() => vm.ChonXoaBookingCommand.Execute(open));
            Assert.Equal("Bạn không có đơn chưa thanh toán nào", vm.ThongBaoText);
            await Ui(() => vm.TapAllCommand.Execute());
            Assert.True(Shown(vm, paid) && !Shown(vm, unpaid));
            // Looking the code up again lists it once more, so the delete only removed the local
            // copy.
            await Svc.GetBookingInfosAsync(new BookingInfoInput { bookingCode = unpaid, mobile = Mobile });
            await WaitUntil(() => Shown(vm, unpaid));
        }

        [Fact]
        public async Task Download_all_then_open_a_ticket()
        {
            await app.LoginOk();
            // Two seats give two tickets, so the second can be opened by itself.
            var (vm, booking) = await Listed(await app.Sell(2, true));
            var ves = booking.VeChieuDi.DanhSachVe;
            Assert.True(booking.IsShowTaiVe);
            await Ui(() => vm.ChonTaiVeCommand.Execute(booking));
            // Waits until the booking counts as fully downloaded and every ticket has its PDF with
            // the progress bar hidden.
            await WaitUntil(() => booking.IsDownLoadedAll && ves.All(v => v.IsDownloadedPDF && !v.IsShowProgressBar));
            // Files land in storage/Download as <TicketId>.pdf under the APPBANVE_STORAGE folder.
            var files = ves.Select(v => Path.Combine(app.DataDir, "storage", "Download", v.TicketId + ".pdf")).ToList();
            Assert.All(files, f => Assert.StartsWith("%PDF", File.ReadAllText(f)));
            await Ui(() => vm.TapVeDienTuCommand.Execute(ves[1]));
            Assert.Equal(files[1], PreviewDocumentsService.LastOpened);

            // a paid ticket whose e-ticket is not out yet ends its batch with an error; once out, its own download finds it
            var code = await app.Sell(1, true);
            var ticket = app.State.Tickets[app.State.Bookings[code].TicketIds[0]];
            var pdf = ticket.PDFUrl;
            // Clearing the ticket's PDFUrl at the backend makes the e-ticket look not yet issued.
            ticket.PDFUrl = null;
            var (_, waiting) = await Listed(code);
            BackGrndMsg batch = null;
            var all = Events.GetEvent<FinishDownLoadPDFAllEvent>();
            Action<BackGrndMsg> keep = m => batch = m;
            all.Subscribe(keep, true);
            await Ui(() => vm.ChonTaiVeCommand.Execute(waiting));
            Assert.StartsWith("Đang chờ xuất vé", (await Dialog()).Message);
            await Answer("Đóng thông báo");
            // Unsubscribing keeps later downloads from overwriting the captured batch result.
            all.Unsubscribe(keep);
            Assert.Equal("ERROR", batch?.Code);
            // With the link restored, tapping the ticket downloads it alone and opens it.
            ticket.PDFUrl = pdf;
            var ve = waiting.VeChieuDi.DanhSachVe[0];
            await Ui(() => vm.TapVeDienTuCommand.Execute(ve));
            await WaitUntil(() => ve.IsDownloadedPDF);
            Assert.Equal(Path.Combine(app.DataDir, "storage", "Download", ve.TicketId + ".pdf"), PreviewDocumentsService.LastOpened);
        }

        [Fact]
        public async Task Menu_copies_the_code_and_opens_the_invoice()
        {
            await app.LoginOk();
            var code = await app.Sell(1, true);
            var (vm, booking) = await Listed(code);
            await Ui(() => vm.TapMenuBookingCommand.Execute(booking));
            await HostRunner.Tap("Sao chép mã đơn");
            Assert.Equal(code, ClipboardService.Text);
            // The menu is opened again before the second choice.
            await Ui(() => vm.TapMenuBookingCommand.Execute(booking));
            await HostRunner.Tap("Lấy hóa đơn");
            var hd = await ViewModel<WebViewHoaDonViewModel>();
            // The invoice link is the backend's hoadonhn page for the first outbound ticket, and
            // that page mentions the booking code.
            Assert.Equal(app.Server + "hoadonhn/?id=" + booking.VeChieuDi.DanhSachVe[0].TicketId, hd.Url);
            Assert.Contains(code, await new HttpClient().GetStringAsync(hd.Url));
            await HostRunner.Back();
        }

        [Fact]
        public async Task Return_request_then_confirm_shows_tickets_returned()
        {
            await app.LoginOk();
            var code = await app.Sell(1, true);
            var (_, booking) = await Listed(code);
            var (svc, ea) = (Svc, Events);
            BackGrndMsg msg = null;
            // All three events write into the same variable, and the test reads it right after
            // each service await. It therefore relies on each event being published before its
            // service call completes.
            ea.GetEvent<FinishGetBookingTraVeEvent>().Subscribe(m => msg = m, true);
            ea.GetEvent<FinishTaoYeuCauTraVeEvent>().Subscribe(m => msg = m, true);
            ea.GetEvent<FinishConfirmRequestTraVeEvent>().Subscribe(m => msg = m, true);

            await svc.GetBookingInfoTraVeAsync(new BookingInfoInput { bookingCode = code, mobile = Mobile });
            var ve = Assert.Single(((BookingInfoTraVeOutput)msg.Data).BookingInfos);
            // The fee is positive, and the refund is the amount paid minus the fee.
            Assert.True(ve.LePhi > 0 && ve.TienTra == ve.TienThu - ve.LePhi);
            await svc.TaoYeuCauTraVeAsync(new YeuCauTraVeInput { BookingCode = code, Mobile = Mobile, ListTicketID = new() { ve.TicketID } });
            var yc = (YeuCauTraVeOutput)msg.Data;
            await svc.ConfirmRequestTraVeAsync(new ConfirmRequestTraVeInput { BookingCode = code, YeuCauId = yc.YeuCauId });
            var ok = (ConfirmRequestTraVeOutput)msg.Data;
            // Status 1 with the buyer name given by Sell.
            Assert.Equal((1, "Tran Van Binh"), (ok.Status, ok.NguoiTra));

            await svc.GetBookingInfosAsync(new BookingInfoInput { bookingCode = code, mobile = Mobile });
            // After a fresh lookup, the listed booking shows as returned and its ticket shows the
            // return message.
            await WaitUntil(() => booking.Status == (int)BookingStatus.DaTraVe && booking.VeChieuDi.DanhSachVe[0].IsShowMesageTraVe);
            await svc.ConfirmRequestTraVeAsync(new ConfirmRequestTraVeInput { BookingCode = code, YeuCauId = yc.YeuCauId });
            Assert.Equal(0, ((ConfirmRequestTraVeOutput)msg.Data).Status);   // a request is confirmed once
        }

    }
}
