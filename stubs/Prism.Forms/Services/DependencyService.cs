// Stand-in for Prism.Forms: Prism.Services.DependencyService (instance access to Xamarin.Forms' DependencyService).
namespace Prism.Services
{
    public class DependencyService
    {
        /// <summary>The platform implementation registered with Xamarin.Forms.DependencyService, or null.</summary>
        public T Get<T>() where T : class => Xamarin.Forms.DependencyService.Get<T>();
    }
}
