// Stand-in for Plugin.Permissions (Plugin.Permissions, Plugin.Permissions.Abstractions): our own small
// replacement, written from the app's use. The device stand-in has a camera and storage, so both
// permissions are held and every check or request answers Granted.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Camera,
        Storage
    }

    public enum PermissionStatus
    {
        Denied,
        Granted
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static PermissionsImplementation Current => PermissionsImplementation.Current;
    }

    public class PermissionsImplementation
    {
        static readonly HashSet<Permission> held = new HashSet<Permission> { Permission.Camera, Permission.Storage };

        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) =>
            Task.FromResult(held.Contains(permission) ? PermissionStatus.Granted : PermissionStatus.Denied);

        public async Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions)
                results[permission] = await CheckPermissionStatusAsync(permission);
            return results;
        }
    }
}
