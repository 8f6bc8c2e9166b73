namespace AppBanVe.Common.Models
{
    /// <summary>
    /// Values of ChoStatus.Status. DangGiu is a seat held by this booking, DaBan a sold one,
    /// DangXuLy one held by someone else.
    /// </summary>
    public enum SeatStatus : short
    {
        DangGiu = 0,
        DaBan = 1,
        DangXuLy = 2,
        Empty = 3,
        Disable = 4
    }
}
