/*
 * Holds two strings, ThietBiID and FireBaseToken, with no logic.
 */
namespace Infra.Common.Form.Models
{
    public class ThietBiFireBaseModel
    {
        public string ThietBiID { get; set; }
        public string FireBaseToken { get; set; }
}

}
