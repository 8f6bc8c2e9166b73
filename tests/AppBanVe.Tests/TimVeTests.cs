/*
 * Tests the ticket-search pages: lunar dates, coach-code mapping and train-list sorting against
 * view models built directly, then whole flows driven through the running app by the AppFixture
 * helpers (Ui, ViewModel, WaitUntil, Dialog, Answer, Navigate). Every scenario first writes the
 * static Settings it depends on, because the view models read dates, stations and the round-trip
 * flag from there. The flow tests share the "app" collection, so xUnit runs them one at a time
 * against one server and one fixture state.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using AppBanVe.Common.Helpers;
using AppBanVe.Common.Models;
using AppBanVe.TimVe.ViewModels;
using Infra.Common.Form.Helpers;
using System.Threading.Tasks;
using AppBanVe.Host;
using Microsoft.AspNet.SignalR.Client;
using Prism.Events;
using Prism.Navigation;
using Xunit;
using static AppBanVe.Tests.AppFixture;
using Cat = Infra.Common.Form.Helpers.ToaXeExtensions.CoachCategory;

namespace AppBanVe.Tests
{
    /// <summary>Find a train and hold seats (AppBanVe.TimVe): the rules its pages rest on.</summary>
    public class TimVeTests
    {
        // Vietnamese lunar calendar (UTC+7): Tết, leap months, and the years where it differs from China's.
        [Theory]
        [InlineData(1985, 1, 21, 1, 1, 1985, 0)]   // Tết 1985 in Vietnam, a month before China's
        [InlineData(2025, 7, 25, 1, 6, 2025, 1)]   // leap 6th month
        [InlineData(2025, 8, 23, 1, 7, 2025, 0)]   // the month after it
        public void LunarDate(int y, int m, int d, int ngay, int thang, int nam, int nhuan)
        {
            // The out parameters come back as leap, day, month, year, and the tuple is reordered
            // to match the InlineData columns; for 2025-07-25 that is day 1, month 6, year 2025,
            // leap 1.
            VietnameseCalendar.FromDateTime(new DateTime(y, m, d), out int leap, out int dd, out int mm, out int yy);
            Assert.Equal((ngay, thang, nam, nhuan), (dd, mm, yy, leap));
        }

        // Coach codes to seat-map categories: hard-seat arrays win overlaps, unknown codes are hard seats.
        [Theory]
        [InlineData("A64L", Cat.NgoiMem115)]
        [InlineData("An24L2V", Cat.NamKhoang4A24L2V)]
        [InlineData("XYZ", Cat.NgoiCung)]
        public void CoachCategory(string toaXe, Cat expected) => Assert.Equal(expected, toaXe.GetCoachCategory());

        /// <summary>
        /// Settings are written before the view model is built and DanhSachTauDi is filled.
        /// Departures relative to midnight are SE1 22h, SE3 19h, NA1 21h; durations are SE1 6h, SE3
        /// 7h, NA1 6h; free seats are 50, 300 and 10.
        /// </summary>
        static DanhSachTauPageViewModel Trains()
        {
            Settings.IsKhuHoi = false;
            Settings.NgayDi = new DateTime(2030, 1, 10);
            // Only the event aggregator is real; the other three dependencies are null, which is
            // enough for the sort commands.
            var vm = new DanhSachTauPageViewModel(null, null, new EventAggregator(), null);
            var d = Settings.NgayDi;
            vm.DanhSachTauDi = new ObservableCollection<DMTau>
            {
                new DMTau { MacTau = "SE1", NgayDi = d.AddHours(22), NgayDen = d.AddHours(28), TongChoCon = 50 },
                new DMTau { MacTau = "SE3", NgayDi = d.AddHours(19), NgayDen = d.AddHours(26), TongChoCon = 300 },
                new DMTau { MacTau = "NA1", NgayDi = d.AddHours(21), NgayDen = d.AddHours(27), TongChoCon = 10 },
            };
            return vm;
        }

        /// <summary>
        /// Reads DanhSachTau, the list the page shows, not DanhSachTauDi, so each assertion checks
        /// what the sort produced.
        /// </summary>
        static string Order(DanhSachTauPageViewModel vm) => string.Join(",", vm.DanhSachTau.Select(t => t.MacTau));

        [Fact]
        public void Sorts()
        {
            var vm = Trains();
            // The first tap on free seats gives the order 300, 50, 10, and the second tap reverses
            // it.
            vm.SapXepChoConCommand.Execute();
            Assert.Equal("SE3,SE1,NA1", Order(vm));
            vm.SapXepChoConCommand.Execute();
            Assert.Equal("NA1,SE1,SE3", Order(vm));
            // Departure order is ascending: 19h, 21h, 22h.
            vm.SapXepGioDiCommand.Execute();
            Assert.Equal("SE3,NA1,SE1", Order(vm));
            vm.SapXepGioDiCommand.Execute();   // a second tap on the active sort flips it
            Assert.Equal("SE1,NA1,SE3", Order(vm));
            // Arrivals are 26h, 27h and 28h, ascending.
            vm.SapXepGioDenCommand.Execute();
            Assert.Equal("SE3,NA1,SE1", Order(vm));
            // SE1 and NA1 tie at 6h. SE1 comes first, as in DanhSachTauDi, and not in the order
            // the previous sort left.
            vm.SapXepThoiGianCommand.Execute();
            Assert.Equal("SE1,NA1,SE3", Order(vm));
        }
    }

    /// <summary>From the app's start: search form, stations, calendar, train list, seat map and holds.</summary>
    [Collection("app")]
    public class TimVeFlowTests
    {
        /// <summary>
        /// The collection fixture is shared by every test in the "app" collection, so logins,
        /// Settings and server holds carry over between tests.
        /// </summary>
        readonly AppFixture app;
        public TimVeFlowTests(AppFixture app) => this.app = app;

        [Fact]
        public async Task Search_form_stations_calendar_and_train_list()
        {
            await app.LoginOk();
            var home = await ViewModel<HomePageViewModel>();
            // Choosing a station with "true" opens the station list for the departure field. The
            // next selection after the destination text fills GaDen.
            await Ui(() => { home.IsKhuHoi = false; home.ChonGaCommand.Execute("true"); });
            var ga = await ViewModel<DanhSachGaPageViewModel>();
            await Ui(() => { ga.GaDiText = "hno"; ga.TextChangedGaDiCommand.Execute(); });
            // A lowercase query is expected to match exactly one station code.
            Assert.Equal("HNO", Assert.Single(ga.DanhSachGa).MaGa);
            await Ui(() => ga.ItemSelectedGaCommand.Execute(ga.DanhSachGa[0]));
            await Ui(() => { ga.GaDenText = "vinh"; ga.TextChangedGaDenCommand.Execute(); });
            await Ui(() => ga.ItemSelectedGaCommand.Execute(ga.DanhSachGa[0]));
            await WaitUntil(() => home.GaDi.MaGa == "HNO" && home.GaDen.MaGa == "VIN");

            var day = DateTime.Today.AddDays(3);
            await Ui(() => home.ChonNgayDiCommand.Execute());
            var cal = await ViewModel<ThongTinNgayViewModel>();
            await WaitUntil(() => cal.ListWeek.Count > 0);
            // A date can appear twice in the grid as a trailing or leading day of a neighbouring
            // month, so only the cell marked IsThisMonth is taken.
            var cell = cal.ListWeek.Where(w => w.ListDate != null).SelectMany(w => w.ListDate).First(d => d.Date == day && d.IsThisMonth);
            VietnameseCalendar.FromDateTime(day, out _, out int ngay, out int thang, out _);
            // The expected prefix is "1/" when the lunar month is 1, and otherwise the lunar day
            // number.
            Assert.StartsWith(thang == 1 ? "1/" : ngay.ToString(), cell.LunarDateText);
            await Ui(() => { cal.ChonNgayCommand.Execute(cell); cal.SelectedApplyCommand.Execute(); });
            await WaitUntil(() => home.NgayDiText.Contains(day.ToString("dd/MM/yyyy")));

            await Ui(() => home.TimKiemTauCommand.Execute());
            var list = await ViewModel<DanhSachTauPageViewModel>();
            await WaitUntil(() => list.DanhSachTau?.Count > 0);
            Assert.All(list.DanhSachTau, t => Assert.Equal(day, t.NgayDi.Date));
            await Ui(() => list.ThayDoiNgayDiCommand.Execute("tang"));
            // "tang" moves the search one day forward. The wait lasts until the refreshed list
            // starts on the next day.
            await WaitUntil(() => list.DanhSachTau?.Count > 0 && list.DanhSachTau[0].NgayDi.Date == day.AddDays(1));
        }

        [Fact]
        public async Task Round_trip_back_to_the_outbound_list_and_a_failed_search()
        {
            await app.LoginOk();
            // The round-trip flag plus a return date makes choosing an outbound train start the
            // return search.
            Settings.IsKhuHoi = true; Settings.NgayDi = DateTime.Today.AddDays(4); Settings.NgayVe = DateTime.Today.AddDays(6);
            Settings.GaDi = new DMGa { Id = 1, MaGa = "HNO", TenGa = "Hà Nội" }; Settings.GaDen = new DMGa { Id = 3, MaGa = "VIN", TenGa = "Vinh" };
            NavigationParameters Input(string maGaDen) => new NavigationParameters { { "input", new AppBanVe.Common.Dto.TimKiemTauInput { MaGaDi = "HNO", MaGaDen = maGaDen, NgayDi = Settings.NgayDi } } };

            // a search that the server refuses is reported and ends the loading
            await Navigate("DanhSachTau", Input("HNO"));
            var failed = await ViewModel<DanhSachTauPageViewModel>();
            Assert.Equal("Tìm kiếm tàu lỗi", (await Dialog()).Message);
            await Answer("Đóng thông báo");
            Assert.False(failed.IsLoading);
            await Ui(() => failed.GoBackCommand.Execute());

            await Navigate("DanhSachTau", Input("VIN"));
            var list = await ViewModel<DanhSachTauPageViewModel>();
            await WaitUntil(() => list.DanhSachTau?.Count > 0);
            var results = 0;
            // The aggregator is taken from the application resources so that this counter sees the
            // same search-finished events the pages publish.
            var found = ((IEventAggregator)Xamarin.Forms.Application.Current.Resources["eventAggregator"]).GetEvent<AppBanVe.TimVe.Events.FinishTimKiemTauEvent>();
            Action<Infra.Common.Events.BackGrndMsg> count = _ => results++;
            // The second argument keeps the lambda strongly referenced, so Prism does not drop it.
            // It is unsubscribed in finally so that later tests in the shared fixture are not
            // counted.
            found.Subscribe(count, true);
            try
            {
                // Back before the return list has come: that list is not taken for the outbound one
                await Ui(() => { list.ItemSelectedCommand.Execute(list.DanhSachTau.First(t => t.IsEnabled)); list.GoBackCommand.Execute(); });
                // The first event is that late return search. Settle then lets its handlers run
                // before the list is checked.
                await WaitUntil(() => results == 1);
                await AppBanVe.Host.HostRunner.Settle();
                Assert.False(list.IsLoading);
                Assert.All(list.DanhSachTau, t => Assert.Equal("HNO", t.MaGaDi));
                // the outbound date steps on the outbound route
                await Ui(() => list.ThayDoiNgayDiCommand.Execute("tang"));
                // The second event is the outbound search for the next day.
                await WaitUntil(() => results == 2 && !list.IsLoading);
                Assert.All(list.DanhSachTau, t => Assert.Equal(("HNO", Settings.NgayDi.AddDays(1)), (t.MaGaDi, t.NgayDi.Date)));
            }
            finally { found.Unsubscribe(count); }
        }

        /// <summary>
        /// Runs one-way from HNO to VIN, opens the first train, and waits until the current coach
        /// has seats and loading has ended.
        /// </summary>
        async Task<ChiTietTauPageViewModel> SeatMap()
        {
            await app.LoginOk();
            Settings.IsKhuHoi = false; Settings.NgayDi = DateTime.Today.AddDays(4);
            Settings.GaDi = new DMGa { Id = 1, MaGa = "HNO", TenGa = "Hà Nội" }; Settings.GaDen = new DMGa { Id = 3, MaGa = "VIN", TenGa = "Vinh" };
            var p = new NavigationParameters { { "input", new AppBanVe.Common.Dto.TimKiemTauInput { MaGaDi = "HNO", MaGaDen = "VIN", NgayDi = Settings.NgayDi } } };
            await Navigate("DanhSachTau", p);
            var list = await ViewModel<DanhSachTauPageViewModel>();
            await WaitUntil(() => list.DanhSachTau?.Count > 0);
            await Ui(() => list.ItemSelectedCommand.Execute(list.DanhSachTau[0]));
            var vm = await ViewModel<ChiTietTauPageViewModel>();
            await WaitUntil(() => vm.ToaXeHienTai?.Chos?.Count > 0 && !vm.IsLoading);
            return vm;
        }

        static DMLoaiChoVatLy[] Free(ChiTietTauPageViewModel vm) => vm.ToaXeHienTai.Chos.Where(c => c.Status.Status == (short)SeatStatus.Empty).ToArray();

        [Fact]
        public async Task Seat_map_hold_release_limit_hub_and_back()
        {
            var vm = await SeatMap();
            var toa = vm.ToaXeHienTai;
            // A second SignalR client joins the coach's group, named by the physical train id
            // followed by the coach id, and records each seat id broadcast with status DangXuLy.
            // The handler runs off the test thread, so a ConcurrentBag is used.
            var other = new HubConnection(app.Server + "msg/wss");
            var proxy = other.CreateHubProxy("TicketHub");
            var seen = new System.Collections.Concurrent.ConcurrentBag<int>();
            proxy.On<ClientTicketStatus>("UpdateStatusFromServer", d => { if (d.Status == (short)SeatStatus.DangXuLy) seen.Add(d.DMChoVLId); });
            await other.Start();
            await proxy.Invoke("JoinGroupTauCount", toa.DMTauVatLyId + toa.Id.ToString());

            var free = Free(vm);
            await Ui(() => vm.ChonChoCommand.Execute(free[0]));
            // The "(" in the confirm text is expected once the held count is shown.
            await WaitUntil(() => vm.DanhSachVeXin.Count == 1 && vm.XacNhanText.Contains("("));
            await WaitUntil(() => seen.Contains(free[0].Id));
            await Ui(() => vm.NhaVeCommand.Execute(vm.DanhSachVeXin[0]));
            await WaitUntil(() => vm.DanhSachVeXin.Count == 0 && free[0].Status.Status == (short)SeatStatus.Empty);

            // Each hold is awaited on its seat's Task before the next one starts, so the four
            // requests do not overlap.
            foreach (var c in free.Take(4)) { await Ui(() => vm.ChonChoCommand.Execute(c)); await WaitUntil(() => c.Task.IsCompleted); }
            await WaitUntil(() => vm.DanhSachVeXin.Count == 4);
            // A fifth seat goes over the limit and is expected to raise the "tối đa 4" dialog.
            await Ui(() => vm.ChonChoCommand.Execute(free[4]));
            Assert.Contains("tối đa 4", (await Dialog()).Message);
            await Answer("Đóng thông báo");

            // The booking code is read before leaving, so the server's hold table can later be
            // checked for it.
            var code = Settings.BookingCode;
            await Ui(() => vm.GoBackCommand.Execute());
            Assert.Contains("nhả", (await Dialog()).Message);
            await Answer("Có");
            await WaitUntil(() => Settings.DanhSachVeXinChieuDi.Count == 0);
            // Releasing the holds must clear them on the server as well as in Settings.
            await WaitUntil(() => !app.State.Holds.Values.Any(h => h.BookingCode == code));
            other.Stop();
        }

    }
}
