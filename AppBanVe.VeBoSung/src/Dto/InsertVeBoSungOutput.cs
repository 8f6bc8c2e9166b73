/*
 * Result of an insert: the new record id, a message and RefID.
 */
namespace AppBanVe.VeBoSung.Dto
{
    public class InsertVeBoSungOutput
    {
        public long VeBoSungID { get; set; }

        public string Message { get; set; }

        public string RefID { get; set; }
    }
}
