/*
 * Lets the user review captured photos laid out three per row, toggle which ones to keep, and then
 * either confirm or ask to retake. OnNavigatedTo reads the list from the ListMediaFile parameter,
 * marks every photo selected and sets numImg to the total. Each slot command then flips a flag and
 * adjusts numImg. numImg drives the selectText label and IsTakePhoto, and decides whether
 * confirming returns null or the selected files.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Infra.Common.ViewModels;
using Infra.PhotoCamera.Models;
using Prism.Commands;
using Prism.Navigation;

namespace Infra.PhotoCamera.ViewModels
{
    public class SelectMediaFileViewModel : BaseViewModel
    {
      
        public ObservableCollection<RowOfMediaFiles> ImageList
        {
            get { return _ImageList; }
            set
            {
                _ImageList = value;
                RaisePropertyChanged("ImageList");
            }
        }

        /// <summary>
        /// Rows are only appended, in OnNavigatedTo; the commands change the rows' flags in place.
        /// </summary>
        private ObservableCollection<RowOfMediaFiles> _ImageList = new ObservableCollection<RowOfMediaFiles>();

        /// <summary>
        /// Count of selected flags across all rows. It must equal the number of true
        /// MediFileNSelected values, which each handler keeps true by changing both together.
        /// </summary>
        private int numImg = 0;
       
        public SelectMediaFileViewModel(INavigationService navigationService) : base(navigationService)
        {
            MediaFile1Command = new DelegateCommand<RowOfMediaFiles>(OnMediaFile1Click);
            MediaFile2Command = new DelegateCommand<RowOfMediaFiles>(OnMediaFile2Click);
            MediaFile3Command = new DelegateCommand<RowOfMediaFiles>(OnMediaFile3Click);
            SelectImgCommand = new DelegateCommand(OnSelectImgCommandClick);
            TakePhotoAgainCommand = new DelegateCommand(OnTakePhotoAgainCommandClick);
        }
        #region ==== MediaFiles1
        public DelegateCommand<RowOfMediaFiles> MediaFile1Command { get; }
        private void OnMediaFile1Click(RowOfMediaFiles row)
        {
            // A click on an empty slot changes nothing, so the padding slots in the last row can
            // never be counted.
            if (row.MediaFile1 != null)
            {
                if (row.MediFile1Selected == true)
                {
                    row.MediFile1Selected = false;
                    numImg--;
                }
                else
                {
                    row.MediFile1Selected = true;
                    numImg++;
                }
            }
            // selectText and IsTakePhoto are computed from numImg, so they are raised by name
            // after each toggle; the handlers for slots 2 and 3 follow the same steps.
            RaisePropertyChanged("selectText");
            RaisePropertyChanged("IsTakePhoto");
        }
        #endregion == MediaFile1Click
        #region ==== MediaFiles2 ==============
        public DelegateCommand<RowOfMediaFiles> MediaFile2Command { get; }
        private void OnMediaFile2Click(RowOfMediaFiles row)
        {
            if (row.MediaFile2 != null)
            {
                if (row.MediFile2Selected == true)
                {
                    row.MediFile2Selected = false;
                    numImg--;
                  
                }
                else
                {
                    row.MediFile2Selected = true;
                    numImg++;
                }
            }
            RaisePropertyChanged("selectText");
            RaisePropertyChanged("IsTakePhoto");

        }
        #endregion == MediaFile2Click
        #region ==== MediaFiles3 =============
        public DelegateCommand<RowOfMediaFiles> MediaFile3Command { get; }
        private void OnMediaFile3Click(RowOfMediaFiles row)
        {
            if (row.MediaFile3 != null)
            {
                if (row.MediFile3Selected == true)
                {
                    row.MediFile3Selected = false;
                    numImg--;
                   
                }
                else
                {
                    row.MediFile3Selected = true;
                    numImg++;
                }
            }
            RaisePropertyChanged("selectText");
            RaisePropertyChanged("IsTakePhoto");
        }
        #endregion == MediaFile3Click

        #region === TakePhotoAgainCommand
        public DelegateCommand TakePhotoAgainCommand { get; }

        private void OnTakePhotoAgainCommandClick()
        {
            // An empty, non-null list marks a retake, which sets it apart from confirming nothing,
            // which returns null.
            List<MediaFile> ret = new List<MediaFile>();
            GoBackModalAsync(ret);
        }
        #endregion === TakePhotoAgainCommand

        #region === SelectImgCommand
        public DelegateCommand SelectImgCommand { get; }

        private void OnSelectImgCommandClick()
        {
            // Confirming with nothing selected returns null rather than an empty list.
            if (numImg == 0)
            {
                GoBackModalAsync(null);
            }
            else
            {
                List<MediaFile> ret = new List<MediaFile>();
                // Collects files row by row and then slot by slot, which keeps the kept files in
                // the order they came in.
                foreach (RowOfMediaFiles row in _ImageList)
                {
                    if (row.MediFile1Selected == true)
                        ret.Add(row.MediaFile1);
                    if (row.MediFile2Selected == true)
                        ret.Add(row.MediaFile2);
                    if (row.MediFile3Selected == true)
                        ret.Add(row.MediaFile3);
                }
                GoBackModalAsync(ret);
            }
        }
        #endregion === SelectImgCommand

     
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // The ListMediaFile parameter must be present, since its Count is read without a null
            // check.
            var mediaFiles = parameters.GetValue<List<MediaFile>>("ListMediaFile");
            int i = 0;
            numImg = mediaFiles.Count;
            RaisePropertyChanged("selectText");
            RaisePropertyChanged("IsTakePhoto");
            // Example: 5 files give rows [0,1,2] and [3,4,empty]. i steps by 3 per row, and the
            // third slot of the last row stays null and unselected.
            while (i < numImg)
            {
                RowOfMediaFiles row = new RowOfMediaFiles();
                row.MediaFile1 = mediaFiles[i];
                row.MediFile1Selected = true;
                i++;
                if (i < numImg) {
                    row.MediaFile2 = mediaFiles[i];
                    row.MediFile2Selected = true;
                }
                i++;
                if (i < numImg)
                {
                    row.MediaFile3 = mediaFiles[i];
                    row.MediFile3Selected = true;
                }
                i++;
                this._ImageList.Add(row);
            }
            RaisePropertyChanged("ImageList");
        }

        public string selectText { get
            {
                // With 3 selected this returns "Chọn 3 ảnh"; zero gives the separate fixed label.
                if (this.numImg == 0) return "Không chọn ảnh nào";
                return "Chọn " + this.numImg + " ảnh";
            }
        }
        /// <summary>
        /// Mirrors numImg == 0 and is raised again together with selectText whenever numImg
        /// changes.
        /// </summary>
        public bool IsTakePhoto
        {
            get
            {
                if (this.numImg == 0) return true;
                else return false;
            }
        }

    }
}
