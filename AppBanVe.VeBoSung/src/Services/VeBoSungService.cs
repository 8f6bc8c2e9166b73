/*
 * Client-side service for the VeBoSung module. Each method reads the user name and access token
 * from Settings.Current and calls DatabaseApiAdapter. It treats StatusCode 0 with non-null Data as
 * success. Three methods run inside Task.Run and report only through Prism events, whose first
 * argument is a "Finish_..." key on success or "ERROR" with the message otherwise. Two methods
 * return data directly, or null on failure. The list loader writes its result into the common data
 * cache.
 */
using System;
using System.Threading.Tasks;
using AppBanVe.Common.Helpers;
using AppBanVe.Common.Models;
using AppBanVe.Common.Services;
using AppBanVe.VeBoSung.Adapter;
using AppBanVe.VeBoSung.Dto;
using AppBanVe.VeBoSung.Events;
using Infra.Common.DTO;
using Infra.Common.Events;
using Prism.Events;
using Xamarin.Forms;

namespace AppBanVe.VeBoSung.Services
{
    public class VeBoSungService : IVeBoSungService
    {
        /// <summary>
        /// Channel for completion events; with Prism's default, subscribers run on the publishing
        /// background thread unless they subscribe with ThreadOption.UIThread.
        /// </summary>
        private IEventAggregator _eventAggregator;
        /// <summary>
        /// Receives the LoaiVeBoSung list written by GetLoaiVeBoSungListAsync.
        /// </summary>
        private ICommonDataService _commondataService;

        public VeBoSungService(IEventAggregator eventAggregator, ICommonDataService commondataService)
        {
            _eventAggregator = eventAggregator;
            _commondataService = commondataService;
        }

        /// <summary>
        /// When the response is null, has a non-zero StatusCode, or has no Data, this returns
        /// without saving or publishing anything.
        /// </summary>
        public Task GetLoaiVeBoSungListAsync()
        {
            return Task.Run(async () =>
            {
                var resVC = await DatabaseApiAdapter.GetLoaiVeBoSungListAsync(Settings.Current.UserName, Settings.Current.AccessToken);
                if (resVC != null && resVC.StatusCode == 0 && resVC.Data != null)
                {
                    // The cache write is marshalled to the main thread and awaited, so the
                    // returned task completes only after the save.
                    await Device.InvokeOnMainThreadAsync(() =>
                    {
                        _commondataService.SaveListLoaiVeBoSungCache(new System.Collections.ObjectModel.ObservableCollection<LoaiVeBoSung>(resVC.Data));
                    });
                }
            });
        }

        /// <summary>
        /// Awaited directly by the caller instead of reporting through an event; returns null when
        /// StatusCode is non-zero or Data is null.
        /// </summary>
        public async Task<AppBanVe.Common.Models.VeBan> GetVeBanByTicketIdAsync(GetVeBanByTicketIdInput input)
        {
            var result = await DatabaseApiAdapter.GetVeBanByTicketIdAsync(input, Settings.Current.UserName, Settings.Current.AccessToken);
            if (result.StatusCode == 0 && result.Data != null)
            {
                return result.Data.VeBan;
            }
            return null;
        }

        /// <summary>
        /// The result goes only through FinishGetVeBoSungByIDEvent. Subscribers check the first
        /// BackGrndMsg argument: "Finish_GetVeBSByIDAsync" comes with resVC.Data as payload, or
        /// "ERROR" comes with resVC.Message.
        /// </summary>
        public Task GetVeBSByIDAsync(GetVeBSByIDInput input)
        {
            return Task.Run(async () =>
            {
                var resVC = await DatabaseApiAdapter.GetVeBSByIDAsync(input, Settings.Current.UserName, Settings.Current.AccessToken);
                if (resVC.StatusCode == 0 && resVC.Data != null)
                {
                    _eventAggregator.GetEvent<FinishGetVeBoSungByIDEvent>().Publish(new BackGrndMsg("Finish_GetVeBSByIDAsync", "Tra cứu vé bổ sung bởi id thành công", resVC.Data));
                }
                else
                {
                    _eventAggregator.GetEvent<FinishGetVeBoSungByIDEvent>().Publish(new BackGrndMsg("ERROR", "Tra cứu vé bổ sung bởi id lỗi!", resVC.Message));
                }
                resVC = null;
            });
        }

        /// <summary>
        /// Same event pattern as GetVeBSByIDAsync, under FinishInsertVeBoSungEvent and keyed
        /// "Finish_InsertVeBoSungAsync"; the returned Task itself carries no result.
        /// </summary>
        public Task InsertVeBoSungAsync(InsertVeBoSungInput input)
        {
            return Task.Run(async () =>
            {
                var resVC = await DatabaseApiAdapter.InsertVeBoSungAsync(input, Settings.Current.UserName, Settings.Current.AccessToken);
                if (resVC.StatusCode == 0 && resVC.Data != null)
                {
                    _eventAggregator.GetEvent<FinishInsertVeBoSungEvent>().Publish(new BackGrndMsg("Finish_InsertVeBoSungAsync", "Thêm vé bổ sung thành công", resVC.Data));
                }
                else
                {
                    _eventAggregator.GetEvent<FinishInsertVeBoSungEvent>().Publish(new BackGrndMsg("ERROR", "Thêm vé bổ sung lỗi!", resVC.Message));
                }
                resVC = null;
            });
        }

        /// <summary>
        /// Returns the whole output object on success and null otherwise, so the caller reads
        /// InvoiceMaster itself.
        /// </summary>
        public async Task<GetInvoiceMasterByIDOutput> GetInvoiceMasterByIDAsync(GetInvoiceMasterByIDInput input)
        {
            var result = await DatabaseApiAdapter.GetInvoiceMasterByIDAsync(input, Settings.Current.UserName, Settings.Current.AccessToken);
            if (result.StatusCode == 0 && result.Data != null)
            {
                return result.Data;
            }
            return null;
        }

        /// <summary>
        /// Same event pattern under FinishGetBaoCaoThuChiEvent, keyed
        /// "Finish_GetBaoCaoThuChiAsync", with resVC.Data as the success payload.
        /// </summary>
        public Task GetBaoCaoThuChiAsync(BaoCaoThuChiInput input)
        {
            return Task.Run(async () =>
            {
                var resVC = await DatabaseApiAdapter.GetBaoCaoThuChiAsync(input, Settings.Current.UserName, Settings.Current.AccessToken);
                if (resVC.StatusCode == 0 && resVC.Data != null)
                {
                    _eventAggregator.GetEvent<FinishGetBaoCaoThuChiEvent>().Publish(new BackGrndMsg("Finish_GetBaoCaoThuChiAsync", "Tra cứu báo cáo thu chi bổ sung thành công", resVC.Data));
                }
                else
                {
                    _eventAggregator.GetEvent<FinishGetBaoCaoThuChiEvent>().Publish(new BackGrndMsg("ERROR", "Tra cứu báo cáo thu chi bổ sung lỗi!", resVC.Message));
                }
                resVC = null;
            });
        }
    }
}
