// Stand-in for Prism.Forms: Prism.Services.DependencyService (instance access to Xamarin.Forms' DependencyService).
namespace Prism.Services
{
    public interface IDependencyService
    {
        T Get<T>() where T : class;
    }

    public class DependencyService : IDependencyService
    {
        /// <summary>The platform implementation registered with Xamarin.Forms.DependencyService, or null.</summary>
        public T Get<T>() where T : class => Xamarin.Forms.DependencyService.Get<T>();
    }
}
