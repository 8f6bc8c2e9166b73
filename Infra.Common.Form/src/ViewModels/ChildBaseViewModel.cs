/*
 * Adds to the base view model a status banner driven by AppEvent messages, an error-detail dialog
 * command, a badge counter and tab hooks. The constructor subscribes to AppEvent on the UI thread,
 * and Destroy unsubscribes. onAppEvent chooses a banner state from each event's Action and records
 * it in LastAction, which decides what a later recovery event shows. The banner and badge fields
 * are plain auto-properties, so changes raise PropertyChanged by hand.
 */
using System;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Infra.Common.Runtime;
using Infra.Common.Events;
using Infra.Common.Controls;
using Xamarin.Forms;
using Infra.Common.Views;
using Plugin.Badge.Abstractions;

namespace Infra.Common.ViewModels
{
    public class ChildBaseViewModel : BaseViewModel, IDestructible
    {
        public IEventAggregator _eventAggregator;
        public IPageDialogService _pageDialogService;
        /// <summary>
        /// Static, so one value is shared by every derived view model.
        /// </summary>
        protected static bool HasInitialized { get; set; }

        /// <summary>
        /// Raw message of the latest error event, appended to the detail dialog; recovery events
        /// leave it in place.
        /// </summary>
        private string DetailErrorMsg;
      
        public ChildBaseViewModel(INavigationService navigationService,IEventAggregator eventAggregator,IPageDialogService pageDialogService) : base(navigationService)
        {
            StatusBarColor = "#68f8df";
            StatusBarText = "";
            StatusBarTextColor = "#000000";
            IsShowStatusBar = false;
            _pageDialogService = pageDialogService;
            _eventAggregator = eventAggregator;
            ShowErorDetail = new DelegateCommand(OnShowErrorCommandExecuted);


            // Delivered on the UI thread so the banner property changes reach bindings from the
            // main thread.
            _eventAggregator.GetEvent<AppEvent>().Subscribe(onAppEvent, ThreadOption.UIThread);

        }

        public override void Destroy()
        {
            _eventAggregator.GetEvent<AppEvent>().Unsubscribe(onAppEvent);
            base.Destroy();
        }

        public TabStatusValues TabStatus { get; set; }
        public EventHandler<TabActionValues> TabChangedEvent { get; set; }


        public string StatusBarColor { get; set; }

        public bool IsShowStatusBar { get; set; }

        public string StatusBarText { get; set; }

        public string StatusBarTextColor { get; set; }

        /// <summary>
        /// LastAction is the previous event's Action; status_counter counts server-down events
        /// while the banner stays shown, capped at 100.
        /// </summary>
        int LastAction = 0;
        int status_counter = 0;
        void onAppEvent(AppEventData appEvent)
        {
            switch (appEvent.Action)
            {
                case AppEvent.NetworkDown:
                    {
                        onNetworkDownEvent(appEvent.Message);
                        break;
                    }

                case AppEvent.ServerDisconnected:
                    {
                        onServerDownEvent(appEvent.Message);
                        break;
                    }
                // Access denial shows the same system-error banner.
                case AppEvent.SystemError:
                case AppEvent.AccessDeny:
                    {
                        onSystemErrorEvent(appEvent.Message);
                        break;
                    }
                case AppEvent.NetworkUp:
                case AppEvent.ServerConnected:
                case AppEvent.ClearError:
                    {
                        // A recovery right after ClearError changes nothing. Otherwise, after
                        // NetworkDown the network message is shown, after ServerDisconnected the
                        // server message, and after anything else the banner is hidden. For
                        // example, 300 then 400 shows the server message; 600 then 200 hides the
                        // banner.
                        if (LastAction != AppEvent.ClearError)
                        {
                            if (LastAction == AppEvent.NetworkDown)
                            {
                                onNetworkUpEvent("Đã có kết nối mạng");
                            }
                            else if (LastAction == AppEvent.ServerDisconnected)
                            {
                                onServerUpEvent("Đã kết nối máy chủ thành công");
                            }
                            else
                            {
                                IsShowStatusBar = false;
                            }
                            // For the two recovery messages, this runs once the async handler has
                            // reached its first await, so it reports IsShowStatusBar as true; the
                            // hide comes 5000 ms later.
                            RaisePropertyChanged("IsShowStatusBar");
                        }
                        break;
                    }

            }
            // Recorded for every Action, including codes that match no case.
            LastAction = appEvent.Action;

        }

        void onSystemErrorEvent(string msg)
        {
            DetailErrorMsg = msg;
            StatusBarColor = "red";
            StatusBarTextColor = "#ffffff";
            StatusBarText = "Lỗi hệ thống";
            IsShowStatusBar = true;
            RaisePropertyChanged("StatusBarColor");
            RaisePropertyChanged("StatusBarText");
            RaisePropertyChanged("StatusBarTextColor");
            RaisePropertyChanged("IsShowStatusBar");

        }
        void onNetworkDownEvent(string msg)
        {
            DetailErrorMsg = msg;
            StatusBarColor = "#d00513";
            StatusBarTextColor = "#ffffff";
            StatusBarText = "Thiết bị không có kết nối Internet";
            IsShowStatusBar = true;
            RaisePropertyChanged("StatusBarColor");
            RaisePropertyChanged("StatusBarText");
            RaisePropertyChanged("StatusBarTextColor");
            RaisePropertyChanged("IsShowStatusBar");
        }

        /// <summary>
        /// async void, so onAppEvent continues at the first await. IsShowStatusBar is true before
        /// the delay, and the banner is hidden after 5000 ms unless another event replaced it.
        /// </summary>
        async void onNetworkUpEvent(string msg)
        {
            StatusBarColor = "#06f3fc";
            StatusBarText = msg;
            StatusBarTextColor = "#000000";
            RaisePropertyChanged("StatusBarColor");
            RaisePropertyChanged("StatusBarText");
            RaisePropertyChanged("StatusBarTextColor");
            IsShowStatusBar = true;
            await Task.Delay(5000);
            if (StatusBarText == msg)
                IsShowStatusBar = false;
            RaisePropertyChanged("IsShowStatusBar");
        }

        void onServerDownEvent(string msg)
        {
            DetailErrorMsg = msg;
            StatusBarColor = "#767474";
            StatusBarTextColor = "#ffffff";
            RaisePropertyChanged("StatusBarColor");
            RaisePropertyChanged("StatusBarTextColor");
            // If the banner is already up, the text escalates with the count: counts 0–9 give the
            // first message, 10–19 the second, and 20 or more the third. A hidden banner resets
            // the count to 0 and shows the first message. So the first event leaves the count at
            // 1, and the eleventh event sees 10 and switches text.
            if (IsShowStatusBar)
            {
                if (status_counter < 10)
                {
                    StatusBarText = "Không kết nối được với máy chủ";
                   
                }

                else if (status_counter < 20)
                {
                    StatusBarText = "Kết nối với máy chủ bị gián đoạn";
                    
                }
                else 
                {
                    StatusBarText = "Đang cố gắng kết nối với máy chủ";
                  
                
                }
                RaisePropertyChanged("StatusBarText");
            }
            
            else
            {
                status_counter = 0;
                StatusBarText = "Không kết nối được với máy chủ";
                IsShowStatusBar = true;
                RaisePropertyChanged("StatusBarText");
                RaisePropertyChanged("IsShowStatusBar");       
            }
            // Above 20 the text no longer changes, so the cap only bounds the counter.
            if (status_counter < 100)
                status_counter++;

        }

        /// <summary>
        /// Unlike the error handlers, this leaves DetailErrorMsg unchanged. A server-down event
        /// during the wait rewrites StatusBarText, so the later comparison fails and the banner
        /// stays shown.
        /// </summary>
        async void onServerUpEvent(string msg)
        {
            StatusBarColor = "#06f3fc";
            StatusBarText = msg;
            StatusBarTextColor = "#000000";
            RaisePropertyChanged("StatusBarColor");
            RaisePropertyChanged("StatusBarText");
            RaisePropertyChanged("StatusBarTextColor");
            IsShowStatusBar = true;
            await Task.Delay(5000);
            if (StatusBarText == msg)
                IsShowStatusBar = false;
            RaisePropertyChanged("IsShowStatusBar");
        }

        public DelegateCommand ShowErorDetail { get;  }

        /// <summary>
        /// If no error event has arrived yet, DetailErrorMsg is null and concatenation adds nothing
        /// after the newline.
        /// </summary>
        async void OnShowErrorCommandExecuted()
        {
            await _pageDialogService.DisplayAlertAsync("Thông tin lỗi", "Đã có lỗi xảy ra. Vui lòng liên hệ với trung tâm hỗ trợ để khắc phục\n"+DetailErrorMsg, "Đóng thông báo");

        }



        /** Badge */
        public int BadgeThreadhold = 6;
        private int? _BadgeCounter = null;

        public int? BadgeCounter
        {
            get
            {
                return _BadgeCounter;
            }
            set
            {
                // Each set rewrites BadgeText: null clears it, values below BadgeThreadhold (6
                // unless changed) show as digits, and anything higher shows "5+". For example, 3
                // gives "3" and 6 gives "5+". Only BadgeText raises a change notice.
                _BadgeCounter = value;

               
                if (_BadgeCounter == null)
                    BadgeText = null;
                else if (_BadgeCounter < BadgeThreadhold)
                    BadgeText = _BadgeCounter.ToString();
                else
                    BadgeText = "5+";
                RaisePropertyChanged("BadgeText");
            }
        }
        public string BadgeText { get; set; }
        public BadgePosition BadgePosition { get; set; }
        public Thickness BadgeMargin { get; set; }
        public Font BadgeFont { get; set; }
        public Color BadgeTextColor { get; set; }
        public Color BadgeColor { get; set; }

        public void OpenTabPage(int TabIndex)
        {
            // Sent with this view model as sender under "OpenTabPage"; only subscriptions declared
            // with sender type Object and argument type int receive it.
            MessagingCenter.Send<Object, int>(this, "OpenTabPage", TabIndex);
        }
    }
}
