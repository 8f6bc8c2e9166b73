/*
 * Holds one grid row of up to three media files, each with a selection flag. It raises change
 * notifications so that bound views refresh.
 */
using System;
using Infra.PhotoCamera.Models;
using Prism.Mvvm;

namespace Infra.PhotoCamera.ViewModels
{
    public class RowOfMediaFiles : BindableBase
    {
        private MediaFile _MediaFile1;
        private MediaFile _MediaFile2;
        private MediaFile _MediaFile3;
  
        private bool _MediFile1Selected = false;
        private bool _MediFile2Selected = false;
        private bool _MediFile3Selected = false;

        /// <summary>
        /// Setting a slot also raises ImageSourceN, because that path is derived from the slot and
        /// bindings to it would otherwise stay stale; slots 2 and 3 follow the same pattern.
        /// </summary>
        public MediaFile MediaFile1 { get { return _MediaFile1; }set
            {
                _MediaFile1 = value;
                RaisePropertyChanged("MediaFile1");
                RaisePropertyChanged("ImageSource1");
            } }
        public MediaFile MediaFile2 { get { return _MediaFile2; } set
            {
                _MediaFile2 = value;
                RaisePropertyChanged("MediaFile2");
                RaisePropertyChanged("ImageSource2");
            }
        }
        public MediaFile MediaFile3 { get { return _MediaFile3; }
            set
            {
                _MediaFile3 = value;
                RaisePropertyChanged("MediaFile3");
                RaisePropertyChanged("ImageSource3");
            } }
        /// <summary>
        /// An empty slot yields an empty string rather than null; ImageSource2 and ImageSource3
        /// behave the same way.
        /// </summary>
        public string ImageSource1
        {

            get {
                if (MediaFile1 != null) return MediaFile1.Path;
                return String.Empty;
            }
        }
        public string ImageSource2
        {
            get
            {
                if (MediaFile2 != null) return MediaFile2.Path;
                return String.Empty;
            }
        }
        public string ImageSource3
        {
            get
            {
                if (MediaFile3 != null) return MediaFile3.Path;
                return String.Empty;
            }
        }
        /// <summary>
        /// These setters raise a notification on every assignment, even when the value is
        /// unchanged. The selection view model keeps a separate count in step with these flags.
        /// </summary>
        public bool MediFile1Selected { get { return _MediFile1Selected; } set
            {
                _MediFile1Selected = value;
                RaisePropertyChanged("MediFile1Selected");
            }
        }
        public bool MediFile2Selected
        {
            get { return _MediFile2Selected; }
            set
            {
                _MediFile2Selected = value;
                RaisePropertyChanged("MediFile2Selected");
            }
        }
        public bool MediFile3Selected
        {
            get { return _MediFile3Selected; }
            set
            {
                _MediFile3Selected = value;
                RaisePropertyChanged("MediFile3Selected");
            }
        }
    }
}
