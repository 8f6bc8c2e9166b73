/*
 * Fetches three sales reports through the API adapter on a worker thread, using the current user
 * name and access token. Results are not returned; each report publishes its own Prism event
 * instead. On success the event carries a finish code, a message and the result data. Otherwise it
 * carries the code "ERROR", an error message and null data. View models subscribe to these events
 * to receive the data, and the returned Task ends after publishing.
 */
using System;
using System.Threading.Tasks;
using AppBanVe.Common.Helpers;
using AppBanVe.Common.Models;
using AppBanVe.Report.Adapter;
using AppBanVe.Report.Dto;
using AppBanVe.Report.Events;
using Infra.Common.DTO;
using Infra.Common.Events;
using Prism.Events;
using Xamarin.Essentials;

namespace AppBanVe.Report.Services
{
    public class ReportService : IReportService
    {
        IEventAggregator _eventAggregator;
        IReportDataService _dataService;

        public ReportService(IEventAggregator eventAggregator, IReportDataService dataService)
        {
            _eventAggregator = eventAggregator;
            _dataService = dataService;
            // False keeps whatever is already cached. This call also starts the five-second
            // autosave timer when a user profile exists.
            _dataService.InitCacheData(false);
        }

        public Task GetBaoCaoVeBanTongHopAsync(TraCuuVeBanTongHopInput input)
        {
            // Task.Run moves the request off the calling thread, so the event is published from a
            // worker thread and subscribers choose their own thread.
            return Task.Run(async () =>
            {
                ResponseDetail<TraCuuVeBanTongHopOutput> result = await DatabaseApiAdapter.GetBaoCaoVeBanTongHopAsync(input, Settings.Current.UserName, Settings.Current.AccessToken);
                // Success needs both status 0 and non-null data. A status-0 reply without data is
                // reported as "ERROR".
                if (result.StatusCode == 0 && result.Data != null)
                {
                    _eventAggregator.GetEvent<FinishGetBaoCaoNhanhEvent>().Publish(new BackGrndMsg("Finish_GetBaoCaoVeBanTongHopAsync", "Tra cứu báo cáo nhanh thành công", result.Data));
                }
                else
                {
                    _eventAggregator.GetEvent<FinishGetBaoCaoNhanhEvent>().Publish(new BackGrndMsg("ERROR", "Tra cứu báo cáo nhanh lỗi!", null));
                }
            });
        }
        /// <summary>
        /// Same flow as the summary report, keyed by booking code and published on the
        /// detail-ticket event.
        /// </summary>
        public Task GetBaoCaoVeBanChiTietAsync(TraCuuVeBanChiTietInput input)
        {
            return Task.Run(async () =>
            {
                ResponseDetail<TraCuuVeBanChiTietOutput> result = await DatabaseApiAdapter.GetBaoCaoVeBanChiTietAsync(input, Settings.Current.UserName, Settings.Current.AccessToken);
                if (result.StatusCode == 0 && result.Data != null)
                {
                    _eventAggregator.GetEvent<FinishGetBaoCaoChiTietVeBanEvent>().Publish(new BackGrndMsg("Finish_GetBaoCaoVeBanChiTietAsync", "Tra cứu báo cáo vé bán chi tiết thành công", result.Data));
                }
                else
                {
                    _eventAggregator.GetEvent<FinishGetBaoCaoChiTietVeBanEvent>().Publish(new BackGrndMsg("ERROR", "Tra cứu báo cáo vé bán chi tiết lỗi!", null));
                }
            });
        }
        /// <summary>
        /// Same flow again, for the per-customer list, published on the customer event.
        /// </summary>
        public Task GetBaoCaoVeBanKhachHangAsync(TraCuuVeBanKhachHangInput input)
        {
            return Task.Run(async () =>
            {
                ResponseDetail<TraCuuVeBanKhachHangOutput> result = await DatabaseApiAdapter.GetBaoCaoVeBanKhachHangAsync(input, Settings.Current.UserName, Settings.Current.AccessToken);
                if (result.StatusCode == 0 && result.Data != null)
                {
                    _eventAggregator.GetEvent<FinishGetBaoCaoVeBanKhachHangEvent>().Publish(new BackGrndMsg("Finish_GetBaoCaoVeBanKhachHangAsync", "Tra cứu báo cáo vé bán khách hàng thành công", result.Data));
                }
                else
                {
                    _eventAggregator.GetEvent<FinishGetBaoCaoVeBanKhachHangEvent>().Publish(new BackGrndMsg("ERROR", "Tra cứu báo cáo vé bán khách hàng lỗi!", null));
                }
            });
        }
    }
}
