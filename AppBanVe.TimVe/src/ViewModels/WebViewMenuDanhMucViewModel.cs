/*
 * Shows a titled web page whose address and title arrive as navigation parameters, and offers a
 * command that goes back. OnNavigatedTo writes the backing fields directly and raises change
 * notices by name, so bindings refresh without going through the setters.
 */
using System;
using AppBanVe.Common.Services;
using Infra.Common.ViewModels;
using Prism.Commands;
using Prism.Navigation;

namespace AppBanVe.TimVe.ViewModels
{
    public class WebViewMenuDanhMucViewModel : BaseViewModel
    {
        string _tieuDe;
        string _url;
        public WebViewMenuDanhMucViewModel(INavigationService navigationService)
        : base(navigationService)
        {
            GoBackCommand = new DelegateCommand(OnBackCommandExecuted);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            
            base.OnNavigatedTo(parameters);

            // If a key is missing, Prism's GetValue gives default, so the field becomes null.
            _url = parameters.GetValue<string>("url");
            
           _tieuDe = parameters.GetValue<string>("tieude");

            RaisePropertyChanged("Url");
            RaisePropertyChanged("TieuDe");
        }
        public string  TieuDe
        {
            get => _tieuDe; 
            set => SetProperty(ref _tieuDe, value, () =>
            {
                RaisePropertyChanged("TieuDe");
                
            });
        }

        public string Url
        {
            get => _url;
            set => SetProperty(ref _url, value, () =>
            {
                RaisePropertyChanged("Url");
            });
        }

        public DelegateCommand GoBackCommand { get; }

        /// <summary>
        /// Because this is async void, exceptions from GoBackAsync are not seen by the command that
        /// calls it.
        /// </summary>
        async void OnBackCommandExecuted()
        {
            await _navigationService.GoBackAsync();
        }
    }
}
