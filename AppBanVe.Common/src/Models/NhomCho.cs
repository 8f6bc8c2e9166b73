namespace AppBanVe.Common.Models
{
    /// <summary>
    /// A seat group (seated, sleeper...) used to filter the coaches.
    /// </summary>
    public class NhomCho : BaseModel
    {
        public string Code { get; set; }
        public string Name { get; set; }

        private bool _isActive;
        public bool IsActive
        {
            get { return _isActive; }
            set { SetProperty(ref _isActive, value); }
        }

        /// <summary>
        /// Fare range of the group, for example "151k - 321k".
        /// </summary>
        public string KhoangGiaText { get; set; }
    }
}
