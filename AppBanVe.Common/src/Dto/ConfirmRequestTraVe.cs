using System;

namespace AppBanVe.Common.Dto
{
    /// <summary>
    /// Body of api/TraVeOnline/ConfirmRequestTraVe: confirms a return request.
    /// </summary>
    public class ConfirmRequestTraVeInput
    {
        public string BookingCode { get; set; }
        public int YeuCauId { get; set; }
    }

    /// <summary>
    /// Status 1 = tickets returned under receipt MaBBTraVe (what ChungTuTraVePopup shows);
    /// otherwise Message tells why.
    /// </summary>
    public class ConfirmRequestTraVeOutput
    {
        public int Status { get; set; }
        public string Message { get; set; }
        public int MaBBTraVe { get; set; }
        public string NguoiTra { get; set; }
        public DateTime NgayTra { get; set; }
    }
}
