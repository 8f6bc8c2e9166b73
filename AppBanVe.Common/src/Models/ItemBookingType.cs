namespace AppBanVe.Common.Models
{
    /// <summary>
    /// A filter tab of the booking list.
    /// </summary>
    public class ItemBookingType : BaseModel
    {
        public string Text { get; set; }
        public bool IsActive { get; set; }
    }
}
