/*
 * Connects the main tabbed page to app-wide Prism events. Keyboard show and hide notifications
 * from a platform service are republished as aggregator events. Error-message events become alert
 * dialogs, with an immediately repeated error skipped. A request to open the ticket tab switches
 * the root tabbed page to its second child.
 */
using Infra.Common.Services;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using Prism.Services;
using AppBanVe.Common.Helpers;
using AppBanVe.Common.Events;
using Infra.Common.ViewModels;
using AppBanVe.Authentication.Services;
using Infra.Common.Events;
using Xamarin.Forms.Xaml;

namespace AppBanVe.ViewModels
{
    public class MainTabPageViewModel : BaseViewModel
    {
        IKeyboardService _keyboard;

        private IAuthenticationService _authenticationService;

        private IEventAggregator _eventAggregator;

        public IPageDialogService _pageDialogService;

        /// <summary>
        /// These hold the last error shown and act as a one-entry filter. Because they start as 0
        /// and an empty string, an event with Action 0 and an empty message is skipped even before
        /// any alert has appeared.
        /// </summary>
        int LastAction = 0;
        string LassMessage = "";

        public MainTabPageViewModel(INavigationService navigationService, IEventAggregator eventAggregator,
            IAuthenticationService authenticationService
            , IPageDialogService pageDialogService) : base(navigationService)
        {
            _authenticationService = authenticationService;
            _eventAggregator = eventAggregator;
            _pageDialogService = pageDialogService;
            // The keyboard service comes from Xamarin's DependencyService rather than the
            // constructor's injected parameters. Its events are forwarded so that other view
            // models can react through the aggregator without holding the service.
            DependencyService dependencyService = new DependencyService();
            _keyboard = dependencyService.Get<IKeyboardService>();
            _keyboard.KeyboardIsShown += OnKeyBoardShow;
            _keyboard.KeyboardIsHidden += OnKeyBoardHide;

            // ThreadOption.UIThread runs both handlers on the UI thread, which displaying alerts
            // and changing the current tab require.
            _eventAggregator.GetEvent<ErrorMessageEvent>().Subscribe(onErrorMessageEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<GoToMyTicketTabEvent>().Subscribe(onGoToTabEvent, ThreadOption.UIThread);
        }

        void OnKeyBoardShow(object sender, EventArgs e)
        {
            _eventAggregator.GetEvent<KeyBoardShowEvent>().Publish(null);
        }

        void OnKeyBoardHide(object sender, EventArgs e)
        {
            _eventAggregator.GetEvent<KeyBoardHideEvent>().Publish(null);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
        }

        private void onErrorMessageEvent(AppEventData data)
        {
            // Only back-to-back duplicates are dropped. A different error in between resets the
            // filter, so A, B, A shows three alerts.
            if (LastAction == data.Action && LassMessage.Equals(data.Message))
            {
                return;
            }
            LastAction = data.Action;
            LassMessage = data.Message == null ? "" : data.Message;
            // The returned task is not awaited, so the handler returns while the alert is still
            // open.
            _pageDialogService.DisplayAlertAsync("Thông báo lỗi", data.Message, "Đóng thông báo");
        }

        private void onGoToTabEvent(BackGrndMsg msg)
        {
            try
            {
                // If MainPage is not a TabbedPage, nothing happens. If it has fewer than two
                // children, the index throws, and the empty catch swallows it.
                var tabControl = App.Current.MainPage as Xamarin.Forms.TabbedPage;
                if (tabControl != null)
                {
                    tabControl.CurrentPage = tabControl.Children[1];
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
