/*
 * Declares booking operations: fetching booking info and status, updating the payment method,
 * handling ticket PDFs, and the TraVe request and confirm calls.
 */
using AppBanVe.Common.Dto;
using AppBanVe.Common.Models;
using Infra.Common.DTO;
using System.Threading.Tasks;
using System.Security.Cryptography.X509Certificates;
using System.Collections.ObjectModel;

namespace AppBanVe.MyTicket.Services
{
    public interface IMyTicketService
    {
        Task GetBookingInfosAsync(BookingInfoInput input);
        /// <summary>
        /// Only this member hands a result back to the caller, a short; the other async members
        /// return a bare Task.
        /// </summary>
        Task<short> GetBookingStatusAsync(BookingStatusInput input);
        Task UpdatePaymentMethodAsync(UpdateBookingInput input);
        Task DownloadPDFFile(BookingInfoItem ve, bool isDownLoadAll, BookingPerson bookingPerson);
        /// <summary>
        /// Unlike DownloadPDFFile, which takes an isDownLoadAll flag and returns a Task, this
        /// member is synchronous and takes the whole ticket collection.
        /// </summary>
        void DownloadPDFFileAll(BookingPerson bookingPerson, ObservableCollection<BookingInfoItem> dsVe);
        void OpenPDFFile(BookingInfoItem ve);
        bool CheckExistsPdfFile(BookingInfoItem ve);
        Task GetBookingInfoTraVeAsync(BookingInfoInput input);
        Task TaoYeuCauTraVeAsync(YeuCauTraVeInput input);
        Task ConfirmRequestTraVeAsync(ConfirmRequestTraVeInput input);
    }
}
