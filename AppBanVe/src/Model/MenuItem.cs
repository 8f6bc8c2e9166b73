using System.ComponentModel;

namespace AppBanVe.Model
{
    /// <summary>
    /// One entry of the side menu (MenuPage).
    /// </summary>
    public class MenuItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string ModuleName { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public string IconSource { get; set; }
        public string NavigationPath { get; set; }
        /// <summary>"app" navigates to NavigationPath; "version" counts taps for the error log.</summary>
        public string Type { get; set; }
        public bool Enabled { get; set; }
        /// <summary>Title colour: grey while the item is disabled.</summary>
        public string ItemTextColor => Enabled ? "#000000" : "#989898";

        public void RaisePropertyChange(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            if (propertyName == nameof(Enabled))
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ItemTextColor)));
        }
    }
}
