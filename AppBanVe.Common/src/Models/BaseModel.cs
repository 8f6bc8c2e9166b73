using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace AppBanVe.Common.Models
{
    /// <summary>
    /// Base of the models whose changes the screens must see: setters written with SetProperty
    /// notify by themselves, and callers that change several values at once call
    /// RaisePropertyChange or RaiseObjChange.
    /// </summary>
    public abstract class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            RaisePropertyChange(propertyName);
            return true;
        }

        public void RaisePropertyChange(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// An empty property name tells every binding on this object to read its value again.
        /// </summary>
        public void RaiseObjChange()
        {
            RaisePropertyChange(string.Empty);
        }
    }
}
