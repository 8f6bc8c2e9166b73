using System;
using System.Collections.ObjectModel;
using System.Linq;
using AppBanVe.Common.Helpers;
using AppBanVe.Common.Models;
using AppBanVe.TimVe.ViewModels;
using Infra.Common.Form.Helpers;
using Prism.Events;
using Xunit;
using Cat = Infra.Common.Form.Helpers.ToaXeExtensions.CoachCategory;

namespace AppBanVe.Tests
{
    /// <summary>Find a train and hold seats (010): the rules the jobs rest on.</summary>
    public class TimVeTests
    {
        // Vietnamese lunar calendar (UTC+7): Tết, leap months, and the years where it differs from China's.
        [Theory]
        [InlineData(2026, 2, 17, 1, 1, 2026, 0)]
        [InlineData(2025, 1, 29, 1, 1, 2025, 0)]
        [InlineData(2023, 3, 22, 1, 2, 2023, 1)]   // leap 2nd month
        [InlineData(2025, 7, 25, 1, 6, 2025, 1)]   // leap 6th month
        [InlineData(1985, 1, 21, 1, 1, 1985, 0)]   // Tết 1985 in Vietnam, a month before China's
        [InlineData(2025, 12, 31, 12, 11, 2025, 0)]
        public void LunarDate(int y, int m, int d, int ngay, int thang, int nam, int nhuan)
        {
            VietnameseCalendar.FromDateTime(new DateTime(y, m, d), out int leap, out int dd, out int mm, out int yy);
            Assert.Equal((ngay, thang, nam, nhuan), (dd, mm, yy, leap));
        }

        // Coach codes to seat-map categories: hard-seat arrays win overlaps, unknown codes are hard seats.
        [Theory]
        [InlineData("A64L", Cat.NgoiMem115)]
        [InlineData("a56l", Cat.NgoiMem56)]
        [InlineData("NCKC", Cat.NgoiMemNCKC)]
        [InlineData("B80L", Cat.NgoiCung)]
        [InlineData("An28L", Cat.NamKhoang4)]
        [InlineData("An24L2V", Cat.NamKhoang4)]
        [InlineData("An20", Cat.NamKhoang4A20)]
        [InlineData("Bn42L", Cat.NamKhoang6)]
        [InlineData("BD", Cat.NamKhoang6BD)]
        [InlineData("XYZ", Cat.NgoiCung)]
        [InlineData(null, Cat.NgoiCung)]
        public void CoachCategory(string toaXe, Cat expected) => Assert.Equal(expected, toaXe.GetCoachCategory());

        [Fact]
        public void CategoryNamesKeepTheirOrder()
        {
            Assert.Equal(0, (int)Cat.NgoiMem115);
            Assert.Equal(Cat.AB4, Cat.NgoiMem115);
            Assert.Equal(Cat.E, Cat.NamKhoang6BD);
            Assert.Equal(21, (int)Cat.NamKhoang6BD);
        }

        static DanhSachTauPageViewModel Trains()
        {
            Settings.IsKhuHoi = false;
            Settings.NgayDi = new DateTime(2030, 1, 10);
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

        static string Order(DanhSachTauPageViewModel vm) => string.Join(",", vm.DanhSachTau.Select(t => t.MacTau));

        [Fact]
        public void SortsByFreeSeatsThenFlips()
        {
            var vm = Trains();
            vm.SapXepChoConCommand.Execute();
            Assert.Equal("SE3,SE1,NA1", Order(vm));
            Assert.True(vm.ChoConOrder.IsActive && !vm.GioDiOrder.IsActive);
            vm.SapXepChoConCommand.Execute();
            Assert.Equal("NA1,SE1,SE3", Order(vm));
        }

        [Fact]
        public void SortsByDepartureArrivalAndDuration()
        {
            var vm = Trains();
            vm.SapXepGioDiCommand.Execute();   // departure is the active sort: a tap flips it
            Assert.Equal("SE1,NA1,SE3", Order(vm));
            vm.SapXepGioDenCommand.Execute();
            Assert.Equal("SE3,NA1,SE1", Order(vm));
            vm.SapXepThoiGianCommand.Execute();
            Assert.Equal("SE1,NA1,SE3", Order(vm));
        }
    }
}
