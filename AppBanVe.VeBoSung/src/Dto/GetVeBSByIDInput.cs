/*
 * Request carrying the id of the VeBoSungItem looked up by GetVeBSByIDAsync.
 */
namespace AppBanVe.VeBoSung.Dto
{
    public class GetVeBSByIDInput
    {
        public long ID { get; set; }
    }
}
