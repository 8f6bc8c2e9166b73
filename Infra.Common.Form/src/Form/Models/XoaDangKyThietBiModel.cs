/*
 * Holds only the ThietBiID and UserName strings, with no validation or defaults.
 */
namespace Infra.Common.Form.Models
{
    public class XoaDangKyThietBiModel
    {
        public string ThietBiID { get; set; }
        public string UserName { get; set; }
    }
}
