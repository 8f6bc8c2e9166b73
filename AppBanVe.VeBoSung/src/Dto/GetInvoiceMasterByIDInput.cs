/*
 * Request carrying the id of the invoice master record to fetch.
 */
namespace AppBanVe.VeBoSung.Dto
{
    public class GetInvoiceMasterByIDInput
    {
        public long InvoiceMasterID { get; set; }
    }
}
