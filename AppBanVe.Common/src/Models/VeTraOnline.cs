/*
 * Holds a numeric Status and a Messsage text.
 */
namespace AppBanVe.Common.Models
{
    public class VeTraOnline
    {
        public int Status { get; set; }
        public string Messsage { get; set; }
    }
}
