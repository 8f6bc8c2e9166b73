/*
 * View model for an image viewer. OnNavigatedTo fills an observable list from the "dsHinhAnh" URLs
 * and opens at "index". CurrentPosition drives the position text, the zoom image path and whether
 * download is offered. A zoom command flips between two views, and download saves the current
 * image through a platform IDownloader, then marks it so the download option hides.
 */
using Xamarin.Forms;
using Prism.Commands;
using System.Windows.Input;
using Prism.Navigation;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System;
using Infra.Common.Form.Services;
using Infra.Common.Helpers;

namespace Infra.Common.ViewModels
{
    public class DetailImageViewModel : BaseViewModel
    {
        private int _currentPosition;
        private bool _isShowZoom;

        private ObservableCollection<ImageInfoModel> _listImage = new ObservableCollection<ImageInfoModel>();

        public DetailImageViewModel(INavigationService navigationService) : base(navigationService)
        {
            DownLoadCommand = new Command(OnDownLoadCommandClick);

            CancelCommand = new DelegateCommand(OnCancelCommandExecuted);

            ZoomCommand = new DelegateCommand(OnZoomCommandClick);
        }

        public int CurrentPosition
        {
            get { return _currentPosition; }
            set
            {
                _currentPosition = value;
                // Out-of-range values are still stored but raise no notices and leave ZoomPath as
                // it was; with an empty list, every position is out of range.
                if (_currentPosition >= 0 && _currentPosition < _listImage?.Count)
                {
                    RaisePropertyChanged("CurrentPosition");
                    RaisePropertyChanged("PositionText");
                    RaisePropertyChanged("IsShowDownload");

                    // ZoomPath is set only here. OnNavigatedTo also sets the position through
                    // this property, so ZoomPath follows the opening index.
                    ZoomPath = _listImage[_currentPosition].url;
                    RaisePropertyChanged("ZoomPath");
                }
            }
        }

        public bool IsNotShowZoom
        {
            get { return !_isShowZoom; }
        }

        public bool IsShowZoom
        {
            get { return _isShowZoom; }
        }

        public string ZoomPath { get; set; }

        public ObservableCollection<ImageInfoModel> ListImage
        {
            get { return _listImage; }
            set
            {
                SetProperty(ref _listImage, value, () => RaisePropertyChanged("ListImage"));
            }

        }

        public DelegateCommand CancelCommand { get; }

        /// <summary>
        /// Returns with result=true using modal navigation.
        /// </summary>
        private async void OnCancelCommandExecuted()
        {
            var navParams = new NavigationParameters { { "result", true } };
            await GoBackAsync(navParams, true);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Zoom always starts off when the page is shown.
            _isShowZoom = false;
            RaisePropertyChanged("IsNotShowZoom");
            RaisePropertyChanged("IsShowZoom");

            var dsHinhAnh = parameters.GetValue<List<string>>("dsHinhAnh");
            for (int i = 0; i < dsHinhAnh.Count; ++i)
            {
                // Each URL becomes an entry marked as not downloaded.
                _listImage.Add(new ImageInfoModel { url = dsHinhAnh[i], IsDownloaded = false });
            }
            RaisePropertyChanged("ListImage");

            // "index" is zero-based. Setting it through the property also sets ZoomPath.
            CurrentPosition = parameters.GetValue<int>("index");
            RaisePropertyChanged("CurrentPosition");

            RaisePropertyChanged("PositionText");

            RaisePropertyChanged("IsShowDownload");

        }

        public ICommand DownLoadCommand { get; }

        private void OnDownLoadCommandClick()
        {
            try
            {
                // With no registered IDownloader, the call is skipped but the image is still
                // marked downloaded. Any exception leaves the flag unchanged and is swallowed.
                DependencyService.Get<IDownloader>()?.DownloadImageToAlbum(_listImage[CurrentPosition].url);
                _listImage[CurrentPosition].IsDownloaded = true;
                RaisePropertyChanged("IsShowDownload");
            }
            catch (Exception)
            {
            }
        }

        public string PositionText
        {
            // One-based for display: position 0 of 4 images gives "1/4".
            get { return (CurrentPosition + 1).ToString() + "/" + _listImage.Count.ToString(); }
        }

        public DelegateCommand ZoomCommand { get; }

        private void OnZoomCommandClick()
        {
            // Both notices are raised because neither property has a setter to raise its own.
            _isShowZoom = !_isShowZoom;
            RaisePropertyChanged("IsNotShowZoom");
            RaisePropertyChanged("IsShowZoom");
        }

        public bool IsShowDownload
        {
            get
            {
                if (_listImage == null)
                    return false;
                if (_listImage.Count == 0)
                    return false;
                // Needs CurrentPosition to be a valid index, since the setter keeps out-of-range
                // values.
                return !_listImage[CurrentPosition].IsDownloaded;
            }
        }

    }


    public class ImageInfoModel
    {
        public string url { get; set; }
        public bool IsDownloaded { get; set; }
    }
}
