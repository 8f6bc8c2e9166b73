// Stand-in for Prism.Forms: the platform head's hook into the container (Android's AndroidInitializer, the host's initializer).
using Prism.Ioc;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }
}
