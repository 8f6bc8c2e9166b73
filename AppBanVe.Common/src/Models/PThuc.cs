namespace AppBanVe.Common.Models
{
    /// <summary>
    /// A passenger type (adult, child, student, senior...) with its discount rate in percent.
    /// </summary>
    public class PThuc : BaseModel
    {
        public int MaPT { get; set; }
        public string TenPTOnline { get; set; }
        public string MoTaDoiTuong { get; set; }
        public double TyLe { get; set; }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); RaisePropertyChange(nameof(Icon)); }
        }

        /// <summary>
        /// Picture of the type, highlighted when it is the chosen one.
        /// </summary>
        public string Icon
        {
            get { return IsSelected ? $"ic_doituong_{MaPT}_active" : $"ic_doituong_{MaPT}"; }
        }
    }
}
