namespace AppBanVe.Common.Dto
{
    public class XinVeInput
    {
        public long TicketId { get; set; }
        public string BookingCode { get; set; }
        /// <summary>
        /// 0 for the outbound trip, 1 for the return trip.
        /// </summary>
        public short ChieuDi { get; set; }
        public int DMTauId { get; set; }
        public int DMTauVLId { get; set; }
        public int DMToaVLId { get; set; }
        public int DMChoVLId { get; set; }
        public short Ngay { get; set; }
    }

    /// <summary>
    /// Status 1 = held for Duration seconds, 2 = sold, 3 = held by someone else, 8 = closed before
    /// departure, 9 = not on sale yet.
    /// </summary>
    public class XinVeOutput
    {
        public int Status { get; set; }
        public int Duration { get; set; }
    }
}
