// Stand-in for Prism.Forms: Prism.Navigation contracts (navigation service, result, page/view-model lifecycle interfaces).
using System;
using System.Threading.Tasks;

namespace Prism.Navigation
{
    /// <summary>
    /// Page navigation by registered names. "/A" or "/A/B" replaces Application.MainPage; "A" or "A/B" pushes onto
    /// the navigation page of the service's page, or modally when there is none or useModalNavigation is true.
    /// Failures are returned in the result, not thrown.
    /// </summary>
    public interface INavigationService
    {
        Task<INavigationResult> NavigateAsync(string name);
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters);
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters, bool? useModalNavigation, bool animated);
        Task<INavigationResult> GoBackAsync();
        Task<INavigationResult> GoBackAsync(INavigationParameters parameters);
        Task<INavigationResult> GoBackAsync(INavigationParameters parameters, bool? useModalNavigation, bool animated);
    }

    public interface INavigationResult
    {
        bool Success { get; }
        Exception Exception { get; }
    }

    internal sealed class NavigationResult : INavigationResult
    {
        public static readonly NavigationResult Ok = new NavigationResult(null);

        public NavigationResult(Exception exception)
        {
            Exception = exception;
        }

        public bool Success => Exception == null;
        public Exception Exception { get; }
    }

    /// <summary>Told (page or its view model) when navigation leaves it or arrives at it.</summary>
    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);
        void OnNavigatedTo(INavigationParameters parameters);
    }

    /// <summary>Also told before the page is shown.</summary>
    public interface INavigationAware : INavigatedAware
    {
        void OnNavigatingTo(INavigationParameters parameters);
    }

    /// <summary>Told once when its page leaves the application for good.</summary>
    public interface IDestructible
    {
        void Destroy();
    }
}
