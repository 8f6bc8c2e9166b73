namespace AppBanVe.Common.Models
{
    /// <summary>
    /// One sort key of the train list; only the active key is shown at full opacity, its arrow
    /// telling the direction.
    /// </summary>
    public class SapXepTau : BaseModel
    {
        public string Key { get; set; }

        private bool _isActive;
        public bool IsActive
        {
            get { return _isActive; }
            set { SetProperty(ref _isActive, value); RaisePropertyChange(nameof(Opacity)); }
        }

        private bool _isDesc;
        public bool IsDesc
        {
            get { return _isDesc; }
            set { SetProperty(ref _isDesc, value); RaisePropertyChange(nameof(Icon)); }
        }

        public double Opacity
        {
            get { return IsActive ? 1 : 0.5; }
        }

        public string Icon
        {
            get { return IsDesc ? "ic_sort_desc" : "ic_sort_asc"; }
        }
    }
}
