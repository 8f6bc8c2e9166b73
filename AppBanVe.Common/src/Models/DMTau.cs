using System;
using System.Collections.Generic;

namespace AppBanVe.Common.Models
{
    /// <summary>
    /// A train found for the searched route and day.
    /// </summary>
    public class DMTau : BaseModel
    {
        public int Id { get; set; }
        public int DMTauVatLyId { get; set; }
        public string MacTau { get; set; }
        public DateTime NgayXP { get; set; }
        public DateTime NgayDi { get; set; }
        public DateTime NgayDen { get; set; }
        public TimeSpan GioDi { get; set; }
        public TimeSpan GioDen { get; set; }
        public int Ngay { get; set; }
        public string MaGaDi { get; set; }
        public string MaGaDen { get; set; }
        public string TenGaDi { get; set; }
        public string TenGaDen { get; set; }
        public int GaDiKM { get; set; }
        public int GaDenKM { get; set; }
        public int TongChoCon { get; set; }
        public List<DMToaXeVatLy> ToaXes { get; set; }

        private bool _isEnabled;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); RaisePropertyChange(nameof(Icon)); }
        }

        /// <summary>
        /// Travel time from departure to arrival, for example "7h05".
        /// </summary>
        public string ThoiGianDiTau
        {
            get
            {
                var thoiGian = NgayDen - NgayDi;
                if (thoiGian.Ticks < 0)
                    return "";
                return $"{(int)thoiGian.TotalHours}h{thoiGian.Minutes:00}";
            }
        }

        /// <summary>
        /// Train picture of the list row; grey when the train cannot be chosen.
        /// </summary>
        public string Icon
        {
            get { return IsEnabled ? "ic_train" : "ic_train_disable"; }
        }
    }
}
