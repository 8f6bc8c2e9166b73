/*
 * Declares one parameterless, synchronous operation, ReInitApp, for implementations to provide.
 */
namespace AppBanVe.Initialization.Services
{
    public interface IInitAppService
    {
        void ReInitApp();
    }
}
