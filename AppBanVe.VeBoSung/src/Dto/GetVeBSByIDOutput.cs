/*
 * Response wrapper around a single Models.VeBoSungItem returned by the id lookup.
 */
namespace AppBanVe.VeBoSung.Dto
{
    public class GetVeBSByIDOutput
    {
        public Models.VeBoSungItem VeBoSung { get; set; }
    }
}
