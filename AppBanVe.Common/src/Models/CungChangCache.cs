using System;

namespace AppBanVe.Common.Models
{
    /// <summary>
    /// A route searched before, kept in the cache to offer it again.
    /// </summary>
    public class CungChangCache : BaseModel
    {
        public DMGa GaDi { get; set; }
        public DMGa GaDen { get; set; }
        public DateTime NgayTimKiem { get; set; }
    }
}
