/*
 * Three search result kinds numbered 0, 1 and 2; the backing type is int.
 */
namespace Infra.Common.Form.Models
{
    public enum SearchResultTypes
    {
        KeHoach = 0, Chat, ChiPhi
    }
}
