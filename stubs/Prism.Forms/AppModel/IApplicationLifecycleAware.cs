// Stand-in for Prism.Forms: Prism.AppModel (told when the application sleeps and resumes).
namespace Prism.AppModel
{
    /// <summary>Implemented by a shown page or its view model; PrismApplication calls it from OnSleep and OnResume.</summary>
    public interface IApplicationLifecycleAware
    {
        void OnResume();
        void OnSleep();
    }
}
