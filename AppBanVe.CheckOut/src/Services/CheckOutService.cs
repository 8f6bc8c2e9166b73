/*
 * Checkout client for the remote database API. Each Task method runs its adapter call on a
 * thread-pool task and returns no data: it publishes a BackGrndMsg on an event-aggregator event
 * instead. The message tag is "Finish_..." with the response data when the call succeeds, or
 * "ERROR" with a message and null data when it fails. Callers have to subscribe to the matching
 * event to get the result. XuatVeWebAsync is the exception: it awaits the call and returns the
 * data directly. The constructor warms the data-service cache and sets the retry budget that
 * GetBookingInfosAsync uses.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace AppBanVe.CheckOut.Services
{
    using Prism.Events;
    using Newtonsoft.Json;
    using AppBanVe.Common.Dto;
    using Infra.Common.Events;
    using AppBanVe.CheckOut.Events;
    using AppBanVe.CheckOut.Adapter;
    using AppBanVe.CheckOut.Dto;
    using AppBanVe.Common.Helpers;
    using Infra.Common.DTO;

    public class CheckOutService : AppBanVe.CheckOut.Services.ICheckOutService
    {
        /// <summary>
        /// The methods use this only to publish; each one looks up its own event type.
        /// </summary>
        IEventAggregator _eventAggregator;
        /// <summary>
        /// This is the number of extra fetches GetBookingInfosAsync may still make. It is set to 3
        /// in the constructor and only ever decremented, so those three retries are shared by every
        /// call on this instance.
        /// </summary>
        int _countRetry = 0;
        private ICheckOutDataService _dataService;
        public CheckOutService(IEventAggregator eventAggregator, ICheckOutDataService dataService)
        {
            _eventAggregator = eventAggregator;
            _dataService = dataService;
            // The cache is initialized once, when the service is built, before any method can run.
            _dataService.InitCacheData(false);
            _countRetry = 3;
        }

        /// <summary>
        /// A booking counts as saved only if StatusCode is 0, Data is non-null and Data.Status is
        /// 1. Any other Status publishes the server's ErrorMsg. If the adapter throws, the returned
        /// task faults and no event is published.
        /// </summary>
        public Task SaveBookingsAsync(SaveBookingInput input)
        {
            return Task.Run(async () => {
                var response = await DatabaseApiAdapter.SaveBookingsAsync(input, Settings.Current.AccessToken);
                if (response.StatusCode == 0 && response.Data != null)
                {
                    if(response.Data.Status == 1)
                    {
                        _eventAggregator.GetEvent<FinishSaveBookingEvent>().Publish(new BackGrndMsg("Finish_SaveBookings", "Lưu thông tin booking thành công", response.Data));
                    }
                    else
                    {
                        _eventAggregator.GetEvent<FinishSaveBookingEvent>().Publish(new BackGrndMsg("ERROR", response.Data.ErrorMsg, null));
                    }
                }
                else
                {
                    _eventAggregator.GetEvent<FinishSaveBookingEvent>().Publish(new BackGrndMsg("ERROR", "Lưu thông tin booking lỗi!", null));
                }
            });
        }

        public Task GetKhuyenMaiOnlyAsync(InputKhuyenMaiOnly input)
        {
            return Task.Run(async () => {
                var response = await DatabaseApiAdapter.GetKhuyenMaiOnlyAsync(input, "");
                if (response.StatusCode == 0 && response.Data != null)
                {
                    if (response.Data.CalcListKhuyenMai != null)
                    {
                        foreach(CalcListKhuyenMai calc in response.Data.CalcListKhuyenMai)
                        {
                            // Each promotion entry gets a new GUID as its Id before the data is
                            // published. A null list is skipped, and the call is still published
                            // as a success.
                            calc.Id = Guid.NewGuid().ToString();
                        }
                    }
                    _eventAggregator.GetEvent<FinishGetKhuyenMaiOnlyEvent>().Publish(new BackGrndMsg("Finish_GetKhuyenMaiOnly", "Lấy thông tin khuyến mại thành công", response.Data));
                }
                else
                {
                    _eventAggregator.GetEvent<FinishGetKhuyenMaiOnlyEvent>().Publish(new BackGrndMsg("ERROR", "Lấy thông tin khuyến mại lỗi!", null));
                }
            });
        }

        /// <summary>
        /// When the first booking is waiting for issue or failed issue but has no PDFUrl yet, the
        /// fetch is repeated instead of publishing the result.
        /// </summary>
        public Task GetBookingInfosAsync(BookingInfoInput input)
        {
            return Task.Run(async () => {
                var response = await DatabaseApiAdapter.GetBookingInfosAsync(input, "");
                if (response.StatusCode == 0 && response.Data != null)
                {
                    if(response.Data.BookingInfos != null && response.Data.BookingInfos.Any())
                    {
                        // Only the first booking is checked; an empty list skips this check.
                        var item = response.Data.BookingInfos[0];
                        if(item != null)
                        {
                            if(item.Status == 5 || item.Status == 6 || item.Status == 7) //Chờ xuất vé, xuất vé lỗi
                            {
                                // Example: the status is 6 and PDFUrl is empty. The count goes
                                // from 3 to 2, then 1, then 0 over three repeated fetches with no
                                // delay between them. The fourth fetch publishes whatever it gets.
                                if (String.IsNullOrEmpty(item.PDFUrl) && _countRetry > 0) //Đối với trường hợp chưa lưu LogXuatVe
                                {
                                    _countRetry--;
                                    // The retry is not awaited, so this task ends right away and
                                    // the event comes from the retry's own task. An exception
                                    // thrown there never reaches the original caller.
                                    GetBookingInfosAsync(input);
                                    return;
                                }
                            }
                        }
                    }
                    // This also covers a null or empty BookingInfos list and any status that is
                    // not in the retry set.
                    _eventAggregator.GetEvent<Common.Events.FinishGetBookingsEvent>().Publish(new BackGrndMsg("Finish_GetBookingInfos", "Lấy thông tin booking thành công", response.Data));
                }
                else
                {
                    _eventAggregator.GetEvent<Common.Events.FinishGetBookingsEvent>().Publish(new BackGrndMsg("ERROR", "Lấy thông tin booking lỗi!", null));
                }
            });
        }

        /// <summary>
        /// This uses the same success rule as SaveBookingsAsync: Data.Status 1 means success, and
        /// anything else publishes the server's ErrorMsg.
        /// </summary>
        public Task UpdatePaymentMethodAsync(UpdateBookingInput input)
        {
            return Task.Run(async () => {
                var response = await DatabaseApiAdapter.UpdatePaymentMethodAsync(input, "");
                if (response.StatusCode == 0 && response.Data != null)
                {
                    if (response.Data.Status == 1)
                        _eventAggregator.GetEvent<Common.Events.FinishUpdatePaymentMethodEvent>().Publish(new BackGrndMsg("Finish_UpdatePaymentMethod", "Cập nhật trạng thái bookingcode thành công", response.Data));
                    else
                        _eventAggregator.GetEvent<Common.Events.FinishUpdatePaymentMethodEvent>().Publish(new BackGrndMsg("ERROR", response.Data.ErrorMsg, null));
                }
                else
                {
                    _eventAggregator.GetEvent<Common.Events.FinishUpdatePaymentMethodEvent>().Publish(new BackGrndMsg("ERROR", "Cập nhật phương thức thanh toán lỗi!", null));
                }
            });
        }

        public Task GetBookingStatusAsync(BookingStatusInput input)
        {
            return Task.Run(async () => {
                var response = await DatabaseApiAdapter.GetBookingStatusAsync(input, "");
                if (response.StatusCode == 0 && response.Data != null)
                {
                    // The requested code is copied onto the response, so the published data always
                    // carries the booking that was asked about.
                    response.Data.BookingCode = input.BookingCode;
                    _eventAggregator.GetEvent<Common.Events.FinishGetBookingStatusEvent>().Publish(new BackGrndMsg("Finish_GetBookingStatus", "Lấy trạng thái booking thành công", response.Data));
                }
                else
                {
                    _eventAggregator.GetEvent<Common.Events.FinishGetBookingStatusEvent>().Publish(new BackGrndMsg("ERROR", "Lấy thông tin trạng thái booking lỗi!", null));
                }
            });
        }

        public Task CheckAdultTicketAsync(CheckAdultTicketInput input)
        {
            return Task.Run(async () => {
                var response = await DatabaseApiAdapter.CheckAdultTicketAsync(input, "");
                if (response.StatusCode == 0 && response.Data != null)
                {
                    // Here Data.Status 0 means success, the reverse of SaveBookingsAsync and
                    // UpdatePaymentMethodAsync. The failure text comes from ErrMsg, not ErrorMsg.
                    if (response.Data.Status == 0)
                    {
                        //Success
                        _eventAggregator.GetEvent<Common.Events.FinishCheckAdultTicketEvent>().Publish(new BackGrndMsg("Finish_CheckAdultTicketAsync", "Null", response.Data));
                    }
                    else
                    {
                        //Error
                        _eventAggregator.GetEvent<Common.Events.FinishCheckAdultTicketEvent>().Publish(new BackGrndMsg("ERROR", response.Data.ErrMsg, null));
                    }
                }
                else
                {
                    _eventAggregator.GetEvent<Common.Events.FinishCheckAdultTicketEvent>().Publish(new BackGrndMsg("ERROR", "Kiểm tra vé trẻ em lỗi!", null));
                }
            });
        }

        public async Task<XuatVeWebOutput> XuatVeWebAsync(XuatVeWebInput input)
        {
            // This runs on the caller's context and publishes no event. StatusCode is not checked
            // and Data is not null-checked, so callers get Data exactly as the adapter returned
            // it.
            var response = await DatabaseApiAdapter.XuatVeWebAsync(input, Settings.Current.UserName, Settings.Current.AccessToken);
            return response.Data;
        }
    }
}
