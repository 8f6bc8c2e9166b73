namespace AppBanVe.Common.Models
{
    /// <summary>
    /// Payment states of a booking (0 is unpaid).
    /// </summary>
    public enum BookingStatus
    {
        ThanhToanThanhCong = 1,
        ThanhToanThanhCongMotPhan = 2,
        DaTraVe = 3
    }
}
