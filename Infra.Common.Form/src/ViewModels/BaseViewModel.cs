/*
 * Prism base view model with a title, a busy flag and its inverse, and navigation helpers. Every
 * helper funnels through the shared _nav task, so a new navigation starts only when none is
 * pending, and each dismisses the keyboard first. NavigateModalAsync and GoBackModalAsync work as
 * a pair. The opener passes a TaskCompletionSource under "task", the opened page's OnNavigatedTo
 * stores it, and GoBackModalAsync completes it, handing its value to the opener's await.
 */
using System;
using System.Threading.Tasks;
using Infra.Common.Helpers;
using Infra.Common.Services;
using Prism.Commands;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Navigation.TabbedPages;
using Prism.Services;


namespace Infra.Common.ViewModels
{
   public class BaseViewModel : BindableBase, INavigationAware,INavigatedAware,IDestructible
    {

        /// <summary>
        /// Latest navigation task. While it is still running, a helper starts nothing and returns
        /// that same task, so a second request during a navigation is dropped. OnNavigatedTo and
        /// Destroy reset it to null.
        /// </summary>
        protected Task<INavigationResult> _nav;
        protected INavigationService _navigationService { get; private set; }

        private string _title;
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            // IsNotBusy has no field, so its change notice comes from this callback, which
            // SetProperty runs only when the value actually changes.
            set { SetProperty(ref _isBusy, value, () => RaisePropertyChanged("IsNotBusy")); ; }
        }

        public bool IsNotBusy
        {
            get { return !IsBusy; }
        }

        public BaseViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
       }

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
           }

        private TaskCompletionSource<object> _task;
        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
            // Cleared on arrival so that a task left over from an earlier navigation cannot block
            // the next one.
            _nav = null;
            // Present only when this page was opened through NavigateModalAsync; GoBackModalAsync
            // later completes the stored source.
            if (parameters.ContainsKey("task"))
                _task = parameters.GetValue<TaskCompletionSource<object>>("task");
            if (_navigationService != null)
            {
                // Settings.NavigationService thus always belongs to the most recently navigated-to
                // view model that has a service.
                Settings.NavigationService = _navigationService;
            
            }
        }

        public virtual void OnNavigatingTo(INavigationParameters parameters)
        {

        }

        public virtual void Destroy()
        {
            _nav = null;
        }

        protected Task NavigateAsync(string name)
        {
            if (_nav == null)
            {
                HidenKeyboard();
                _nav = _navigationService.NavigateAsync(name);
            }
            else if (_nav.IsCompleted)
            {
                HidenKeyboard();
                _nav = _navigationService.NavigateAsync(name);
            }
            return _nav;
        }

        /// <summary>
        /// param must be non-null because the completion source is added to it before navigating.
        /// </summary>
        protected async Task<object> NavigateModalAsync(string name, INavigationParameters param)
        {
            var task = new TaskCompletionSource<object>();
            param.Add("task", task);
            if (_nav == null)
            {
                HidenKeyboard();
                _nav = _navigationService.NavigateAsync(name, param);
            }
            else if (_nav.IsCompleted)
            {
                HidenKeyboard();
                _nav = _navigationService.NavigateAsync(name, param);
            }         
            // Awaits the opened page's result, not the navigation. It ends only when that page
            // calls GoBackModalAsync; if a pending navigation caused this one to be skipped, no
            // page receives the source.
            return await task.Task;
        }

        protected Task NavigateAsync(string name, INavigationParameters param, bool hidden_keyboard=true)
        {
            if (_nav == null)
            {

                if (hidden_keyboard)
                    HidenKeyboard();
                _nav = _navigationService.NavigateAsync(name, param);
            }
            else if (_nav.IsCompleted)
            {
                if (hidden_keyboard)
                    HidenKeyboard();
                _nav = _navigationService.NavigateAsync(name, param);

            }
            return _nav;
        }


        protected Task GoBackAsync()
        {
            if (_nav == null)
            {
                HidenKeyboard();
                // Always sends result=true and goes back with modal navigation and animation; the
                // overload below lets the caller choose the parameters and the modal flag.
                _nav = _navigationService.GoBackAsync(new NavigationParameters {{"result",true}}, true, true);
            }
            else if (_nav.IsCompleted)
            {
                HidenKeyboard();
                _nav = _navigationService.GoBackAsync(new NavigationParameters { { "result", true } }, true, true);
            }
            return _nav;
        }

        protected Task GoBackModalAsync(object ret)
        {
            // Completes the opener's await before leaving; TrySetResult returns false instead of
            // throwing if the source was already completed.
            if(_task!=null)
                _task.TrySetResult(ret);
            return GoBackAsync();
        }

        protected Task GoBackAsync(INavigationParameters param,bool useModalNavigation)
        {
            if (_nav == null)
            {
                
                HidenKeyboard();
                _nav = _navigationService.GoBackAsync(param, useModalNavigation, true);
            }
            else if (_nav.IsCompleted)
            {
                HidenKeyboard();
                _nav = _navigationService.GoBackAsync(param, useModalNavigation, true);

            }
            return _nav;
        }

        protected  Task SelectTabAsync(string name)
        {
            if (_nav == null)
            {
                HidenKeyboard();
                _nav = _navigationService.SelectTabAsync(name);
            }
            else if (_nav.IsCompleted)
            {
                HidenKeyboard();
                _nav = _navigationService.SelectTabAsync(name);
            }
            return _nav;
        }

        protected Task SelectTabAsync(string name,INavigationParameters param)
        {
            if (_nav == null)
            {
                HidenKeyboard();
                _nav = _navigationService.SelectTabAsync(name, param);
            }
            else if (_nav.IsCompleted)
            {
                HidenKeyboard();
                _nav = _navigationService.SelectTabAsync(name,param);
            }
            return _nav;
        }

        bool _AutoHiddenKeyboard = true;
        public bool AutoHiddenKeyboard {
            get
            {
                return _AutoHiddenKeyboard;
            }
            set
            {
                _AutoHiddenKeyboard = value;
            }
        }

        public  void HidenKeyboard()
        {
            // The flag is true only around the dismissal call and is left false afterwards,
            // whatever it was before. With no registered IForceKeyboardDismissalService, the call
            // is skipped.
            _AutoHiddenKeyboard = true;
            new DependencyService().Get<IForceKeyboardDismissalService>()?.DismissKeyboard();
            _AutoHiddenKeyboard = false;

        }


        public virtual void onChatText_Focus()
        {

        }

    }
}
