/*
 * Response wrapper holding one InvoiceMasterInfo; the service returns it whole on success.
 */
using AppBanVe.VeBoSung.Models;

namespace AppBanVe.VeBoSung.Dto
{
    public class GetInvoiceMasterByIDOutput
    {
        public InvoiceMasterInfo InvoiceMaster { get; set; } 
    }
}
