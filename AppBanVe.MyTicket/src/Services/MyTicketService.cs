/*
 * Calls the booking API through DatabaseApiAdapter and reports results as Prism events rather than
 * return values, each event carrying a success key and message with the response data, or an ERROR
 * message. A response counts as successful only when StatusCode is 0 and Data is non-null. Ticket
 * PDFs are fetched through the platform downloader and named by TicketId; when a ticket lacks a
 * PDF address the booking is fetched again to find it. Single downloads publish their own outcome
 * and may open the file, while batch downloads get success from a one-second polling timer and an
 * error from the first failure.
 */
using System;
using Prism.Events;
using Prism.Services;
using System.Threading.Tasks;
using Infra.Common.DTO;
using AppBanVe.Common.Dto;
using Infra.Common.Events;
using AppBanVe.Common.Events;
using System.Timers;
using System.Collections.ObjectModel;
using AppBanVe.Common.Models;
using Infra.Common.Form.Services;
using Xamarin.Forms;
using System.Linq;
using AppBanVe.Common.Helpers;
using AppBanVe.MyTicket.Adapter;
using DependencyService = Xamarin.Forms.DependencyService;

namespace AppBanVe.MyTicket.Services
{
    public class MyTicketService : IMyTicketService
    {
        private IEventAggregator _eventAggregator;
        private IMyTicketDataService _dataService;
        private IDownloader _downloader;

        /// <summary>
        /// Timer of the latest batch download; the failure paths in FinishDownLoadPDFFile stop
        /// whichever timer is stored here.
        /// </summary>
        Timer _timer;
        /// <summary>
        /// When set and still running, a finished single download is not opened automatically.
        /// </summary>
        Task _task = null;

        public MyTicketService(IEventAggregator eventAggregator, IMyTicketDataService dataService)
        {
            _eventAggregator = eventAggregator;
            _dataService = dataService;
            // Starts the data service's periodic cache save without clearing the existing cache.
            _dataService.InitCacheData(false);
        }

        public Task GetBookingInfosAsync(BookingInfoInput input)
        {
            // The returned task ends once the event is published; the booking data reaches
            // subscribers only through FinishGetBookingsEvent.
            return Task.Run(async () =>
            {
                ResponseDetail<BookingInfoOutput> res = await DatabaseApiAdapter.GetBookingInfosAsync(input);
                if (res.StatusCode == 0 && res.Data != null)
                {
                    _eventAggregator.GetEvent<FinishGetBookingsEvent>()
                                        .Publish(new BackGrndMsg("Finish_GetBookingInfos", "Lấy thông tin booking thành công", res.Data));
                }
                else
                {
                    _eventAggregator.GetEvent<FinishGetBookingsEvent>()
                       .Publish(new BackGrndMsg("ERROR", "Lấy thông tin booking lỗi!"));
                }
            });
        }


        public Task GetBookingInfoTraVeAsync(BookingInfoInput input)
        {
            return Task.Run(async () =>
            {
                // Same pattern as GetBookingInfosAsync, reported on its own event type.
                ResponseDetail<BookingInfoTraVeOutput> res = await DatabaseApiAdapter.GetBookingInfoTraVeAsync(input);
                if (res.StatusCode == 0 && res.Data != null)
                {
                    _eventAggregator.GetEvent<FinishGetBookingTraVeEvent>()
                                        .Publish(new BackGrndMsg("Finish_GetBookingInfoTraVe", "Lấy thông tin booking trả vé thành công", res.Data));
                }
                else
                {
                    _eventAggregator.GetEvent<FinishGetBookingTraVeEvent>()
                       .Publish(new BackGrndMsg("ERROR", "Lấy thông tin booking trả vé lỗi!"));
                }
            });
        }

        public Task TaoYeuCauTraVeAsync(YeuCauTraVeInput input)
        {
            return Task.Run(async () =>
            {
                ResponseDetail<YeuCauTraVeOutput> res = await DatabaseApiAdapter.TaoYeuCauTraVeAsync(input);
                if (res.StatusCode == 0 && res.Data != null)
                {
                    _eventAggregator.GetEvent<FinishTaoYeuCauTraVeEvent>()
                                        .Publish(new BackGrndMsg("Finish_TaoYeuCauTraVeAsync", "Lấy tạo yêu cầu trả vé thành công", res.Data));
                }
                else
                {
                    _eventAggregator.GetEvent<FinishTaoYeuCauTraVeEvent>()
                       .Publish(new BackGrndMsg("ERROR", "Tạp yêu cầu trả vé lỗi!"));
                }
            });
        }

        public Task ConfirmRequestTraVeAsync(ConfirmRequestTraVeInput input)
        {
            return Task.Run(async () =>
            {
                // Same pattern again; the ERROR message carries no response data.
                ResponseDetail<ConfirmRequestTraVeOutput> res = await DatabaseApiAdapter.ConfirmRequestTraVeAsync(input);
                if (res.StatusCode == 0 && res.Data != null)
                {
                    _eventAggregator.GetEvent<FinishConfirmRequestTraVeEvent>()
                                        .Publish(new BackGrndMsg("Finish_ConfirmRequestTraVeAsync", "trả vé thành công", res.Data));
                }
                else
                {
                    _eventAggregator.GetEvent<FinishConfirmRequestTraVeEvent>()
                       .Publish(new BackGrndMsg("ERROR", "trả vé lỗi!"));
                }
            });
        }



        public Task UpdatePaymentMethodAsync(UpdateBookingInput input)
        {
            return Task.Run(async () =>
            {
                ResponseDetail<UpdateBookingOutput> res = await DatabaseApiAdapter.UpdatePaymentMethodAsync(input);
                if (res.StatusCode == 0 && res.Data != null)
                {
                    // A successful call can still carry a rejected update: only Status 1 counts as
                    // success, and the ERROR event then includes the response data.
                    if(res.Data.Status == 1) 
                    _eventAggregator.GetEvent<FinishUpdatePaymentMethodEvent>()
                                        .Publish(new BackGrndMsg("Finish_UpdatePaymentMethod", "Cập nhật trạng thái bookingcode thành công", res.Data));
                    else
                        _eventAggregator.GetEvent<FinishUpdatePaymentMethodEvent>()
                            .Publish(new BackGrndMsg("ERROR", "Cập nhật phương thức thanh toán lỗi!",res.Data));
                }
                else
                {
                    _eventAggregator.GetEvent<FinishUpdatePaymentMethodEvent>()
                       .Publish(new BackGrndMsg("ERROR", "Cập nhật phương thức thanh toán lỗi!"));
                }
            });
        }

        public async Task<short> GetBookingStatusAsync(BookingStatusInput input)
        {
           
            ResponseDetail<BookingStatusOutput> res = await DatabaseApiAdapter.GetBookingStatusAsync(input);
            if (res.StatusCode == 0 && res.Data != null)
            {
                // PaymentStatus is narrowed to short; -1 means the call failed or returned no
                // data.
                return (short)res.Data.PaymentStatus;
            }
            return -1;
        }

        public Task DownloadPDFFile(BookingInfoItem ve, bool isDownLoadAll, BookingPerson bookingPerson)
        {
            return Task.Run(async () =>
            {
                if (!string.IsNullOrEmpty(ve.PDFUrl))
                {
                    // Each call takes its own downloader from DependencyService, so a ticket's
                    // handlers fire only for that ticket's download.
                    var downloader = DependencyService.Get<IDownloader>(DependencyFetchTarget.NewInstance);
                    if (downloader != null)
                    {
                        // The handlers capture this ticket and mode, so the completion handler
                        // knows which item to update and whether to report alone or leave success
                        // to the batch timer.
                        downloader.OnFileDownloaded += (s, e) => FinishDownLoadPDFFile(s, e, ve,isDownLoadAll);
                        downloader.OnFileDownloadedProgress += ( s, e) => FinishFileDownloadedProgress(s, e, ve);           //lang nge tien trinh tai file
                        // The file is saved under the TicketId, which CheckExistsPdfFile and
                        // OpenPDFFile use to find it.
                        downloader.DownloadFileToAlbum(ve.PDFUrl, $"{ve.TicketId}");
                    }
                }
                else
                {
                    // With no PDF address, this fetches the booking again to find one. A found
                    // address is stored on the ticket and downloaded; without one, this ends as a
                    // failed download, with the reason where the downloader puts its error.
                    ResponseDetail<BookingInfoOutput> res = await DatabaseApiAdapter.GetBookingInfosAsync(new BookingInfoInput
                    {
                        bookingCode = bookingPerson.BookingCode,
                        mobile = bookingPerson.Mobile,
                        email = bookingPerson.Email
                    });
                    if (res.StatusCode == 0 && res.Data != null)
                    {
                        // The first ticket in the fresh response with the same TicketId supplies
                        // the address.
                        var item = res.Data.BookingInfos.Where(x => x.TicketId == ve.TicketId).FirstOrDefault();
                        if (item != null && !string.IsNullOrEmpty(item.PDFUrl))
                        {
                            ve.PDFUrl = item.PDFUrl; 
                            // The address is now non-empty, so the repeated call takes the
                            // download branch and does not fetch the booking again.
                            await DownloadPDFFile(ve, isDownLoadAll, bookingPerson);
                        }
                        else
                        {
                            FinishDownLoadPDFFile(this, new FileDownloadEventArgs(false, "Đang chờ xuất vé, Qúy khách vui lòng chờ tải lại vé (5 phút), hoặc liên hệ tới tổng đài để được hỗ trợ", null), ve, isDownLoadAll);
                        }
                    }
                    else
                    {
                        FinishDownLoadPDFFile(this, new FileDownloadEventArgs(false, "Đang chờ xuất vé, Qúy khách vui lòng chờ tải lại vé (5 phút), hoặc liên hệ tới tổng đài để được hỗ trợ", null), ve, isDownLoadAll);
                    }
                }
            });
        }

        /// <summary>
        /// async void: the caller cannot await it, and it reports only through
        /// FinishDownLoadPDFAllEvent and the per-ticket handlers.
        /// </summary>
        public async void DownloadPDFFileAll(BookingPerson bookingPerson, ObservableCollection<BookingInfoItem> dsVe)
        {
            // The booking is fetched once for the whole batch, and only if some ticket lacks a PDF
            // address.
            var dsVeNull = dsVe.Where(x => string.IsNullOrEmpty(x.PDFUrl));
            if(dsVeNull != null && dsVeNull.Count() > 0)
            {
                //kiểm tra để get lại thông tin booking
                //tải lại url vé
                ResponseDetail<BookingInfoOutput> res = await DatabaseApiAdapter.GetBookingInfosAsync(new BookingInfoInput
                {
                    bookingCode = bookingPerson.BookingCode,
                    mobile = bookingPerson.Mobile,
                    email = bookingPerson.Email
                });
                if (res.StatusCode == 0 && res.Data != null)
                {
                    // Every ticket whose match has an address is updated; any still empty are
                    // retried one by one inside DownloadPDFFile.
                    foreach (var item in dsVe)
                    {
                        var bookingItem = res.Data.BookingInfos.Where(x => x.TicketId == item.TicketId).FirstOrDefault();
                        if (bookingItem != null && !string.IsNullOrEmpty(bookingItem.PDFUrl))
                        {
                            item.PDFUrl = bookingItem.PDFUrl;
                        }
                    }
                }
                else
                {
                    //khong tai lai duoc vé
                    _eventAggregator.GetEvent<FinishDownLoadPDFAllEvent>().Publish(
                           new BackGrndMsg("ERROR", "Đang chờ xuất vé, Qúy khách vui lòng chờ tải lại vé (5 phút), hoặc liên hệ tới tổng đài để được hỗ trợ"));
                    return;
                }
            }

            // Polls every second until every ticket is marked downloaded, then publishes success.
            // A new call replaces the field; each timer stops itself when its batch is done.
            _timer = new Timer();
            _timer.Elapsed += (s, e) => timer_Tick(s, e, bookingPerson.BookingCode, dsVe);
            _timer.Interval = 1000;
            _timer.Enabled = true;
            _timer.Start();
            foreach (BookingInfoItem item in dsVe)
            {
                // Each ticket is reset to not downloaded with its progress bar shown, and change
                // events are raised for the derived display properties too, so the timer waits for
                // every ticket again.
                item.IsShowProgressBar = true;
                item.IsDownloadedPDF = false;
                item.RaisePropertyChange("IsShowProgressBar");
                item.RaisePropertyChange("IsDownloadedPDF");
                item.RaisePropertyChange("IsNotDownloadedPDF");
                item.RaisePropertyChange("TaiVeText");
                // Not awaited, so downloads run in parallel; with isDownLoadAll true a ticket's
                // success is left to the timer instead of its own event.
                DownloadPDFFile(item, true,bookingPerson);
            }
        }

        public void OpenPDFFile(BookingInfoItem ve)
        {
            // Without a preview service nothing happens and no event is published.
            var service = DependencyService.Get<IPreviewDocumentsService>();
            if (service != null)
            {
                if (CheckExistsPdfFile(ve))
                {
                    service.OpenFilePDF($"{ve.TicketId}");
                }
                else
                {
                    _eventAggregator.GetEvent<FinishOpenPDFEvent>().Publish(
                    new BackGrndMsg("ERROR", $"Vé không tồn tại hoặc đã bị xóa."));
                }
            }
        }

        public bool CheckExistsPdfFile(BookingInfoItem ve)
        {
            // Uses the shared downloader instance, not a per-download one, to check whether the
            // file named by TicketId exists.
            _downloader = DependencyService.Get<IDownloader>();
            if (_downloader != null)
            {
                return _downloader.CheckExistsFilePDF($"{ve.TicketId}");
            }
            return false;
        }
        /// <summary>
        /// Handles a download's outcome in three cases: saved and found on disk, reported saved but
        /// missing, or not saved.
        /// </summary>
        private void FinishDownLoadPDFFile(object sender, FileDownloadEventArgs e, BookingInfoItem ve, bool isDownLoadAll)
        {
            if (e.FileSaved)
            {
                if (CheckExistsPdfFile(ve))
                {
                    ve.IsDownloadedPDF = true;
                    ve.IsShowProgressBar = false;
                    if (!isDownLoadAll)
                    {
                        ve.RaiseObjChange();
                        if(_task == null || (_task != null && _task.IsCompleted))
                        {
                            OpenPDFFile(ve);
                        }
                        // Published with the booking code as its source.
                        _eventAggregator.GetEvent<FinishDownLoadPDFEvent>().Publish(
                            new BackGrndMsg("SUCCESS", sourceRequest: ve.BookingCode));
                    }
                }
                else
                {
                    ve.IsDownloadedPDF = false;
                    ve.IsShowProgressBar = false;

                    // In batch mode one failure stops the polling timer, so the batch success
                    // message is not published and this batch error is sent instead.
                    if (isDownLoadAll)
                    {
                        _timer.Stop();                       
                        _eventAggregator.GetEvent<FinishDownLoadPDFAllEvent>().Publish(
                            new BackGrndMsg("ERROR", $"Các vé trong mã đặt chỗ {ve.BookingCode} tải về máy có lỗi. Tải lại", sourceRequest: ve.BookingCode));
                    }
                    else
                    {
                        _eventAggregator.GetEvent<FinishDownLoadPDFEvent>().Publish(
                            new BackGrndMsg("ERROR", $"File tải về máy không thành công. Tải lại vé"));
                    }   
                }
            }
            else
            {
                ve.IsDownloadedPDF = false;
                ve.IsShowProgressBar = false;
                ve.RaiseObjChange();

                if (isDownLoadAll)
                {
                    _timer.Stop();
                    // The args' FilePath is published as the message text.
                    _eventAggregator.GetEvent<FinishDownLoadPDFAllEvent>().Publish(
                            new BackGrndMsg("ERROR", $"{e.FilePath}" ));
                }
                else
                {
                    _eventAggregator.GetEvent<FinishDownLoadPDFEvent>().Publish(
                            new BackGrndMsg("ERROR", $"{e.FilePath}"));
                }
            }
        }
        private void FinishFileDownloadedProgress(object sender, FileDownloadProgressEventArgs e, BookingInfoItem ve)
        {
            var ProgressPercentage = e.ProgressPercentage;
        }
        /// <summary>
        /// Runs on a thread-pool thread each second. Example: with three tickets and two downloaded
        /// it keeps waiting; once the third sets IsDownloadedPDF, the next tick publishes success
        /// and stops this timer. An empty list succeeds on the first tick.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e, string bookingCode, ObservableCollection<BookingInfoItem> dsVe)
        {
            if (dsVe.Where(x => !x.IsDownloadedPDF).FirstOrDefault() == null)
            {
                _eventAggregator.GetEvent<FinishDownLoadPDFAllEvent>().Publish(
                      new BackGrndMsg("SUCCESS", $"Các vé trong mã đặt chỗ {bookingCode} đã tải về thành công. Nhấn vào vé để xem chi tiết.", sourceRequest: bookingCode));
                ((Timer)sender).Stop();
            }
        }
    }
}
