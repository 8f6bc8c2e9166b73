/*
 * Exposes the check-out operations as asynchronous calls using the same input types as
 * DatabaseApiAdapter. All but XuatVeWebAsync return a bare Task, so their results cannot come back
 * through the return value.
 */
using System.Threading.Tasks;
using AppBanVe.Common.Dto;
using AppBanVe.CheckOut.Dto;

namespace AppBanVe.CheckOut.Services
{
    public interface ICheckOutService
    {
        Task SaveBookingsAsync(SaveBookingInput input);

        Task GetKhuyenMaiOnlyAsync(InputKhuyenMaiOnly input);

        Task GetBookingInfosAsync(BookingInfoInput input);

        Task GetBookingStatusAsync(BookingStatusInput input);

        Task UpdatePaymentMethodAsync(UpdateBookingInput input);

        Task CheckAdultTicketAsync(CheckAdultTicketInput input);

        Task<XuatVeWebOutput> XuatVeWebAsync(XuatVeWebInput input);
    }
}
