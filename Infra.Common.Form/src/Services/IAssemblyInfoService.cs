/*
 * Declares app and device queries: version, build, name, device ID and OS strings, background
 * state, openers for the store and settings, and storage and camera permission checks awaited as
 * bools.
 */
using System.Threading.Tasks;

namespace Infra.Common.Services
{
    public interface IAssemblyInfoService
    {
        string GetAssemblyVersion();
        string GetAppName();
        bool isApplicationInTheBackground();
        string GetAssemblyBuild();
        void OpenAppStore(string url);
        bool IsLatestVersion();
        string GetDeviceID();
        void OpenAppSettings();
        string GetOsVersion();
        Task<bool> CheckAndRequestStoragePermission();
        Task<bool> CheckAndRequestCameraPermission();
        /// <summary>
        /// index defaults to 0 when the caller omits it.
        /// </summary>
        string GetOutputPath(string path, string ext, long index = 0);
        string GetUniquePath(string path, string name);

    }

}
