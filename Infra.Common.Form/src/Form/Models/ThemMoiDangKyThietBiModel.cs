/*
 * Plain data with seven auto-properties, none validated or given defaults beyond the type
 * defaults.
 */
namespace Infra.Common.Form.Models
{
    public class ThemMoiDangKyThietBiModel
    {
        public string MaCT { get; set; }
        public int LoaiNV { get; set; }
        public string ThietBiID { get; set; }
        public string UserName { get; set; }
        public int NhanVienID { get; set; }
        public int LoaiThietBi { get; set; }
        public string UserID { get; set; }
    }
}
