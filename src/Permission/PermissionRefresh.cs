/*
 * Public entry point that clears the permission cache and reloads it from its cache file.
 */
namespace Ant.SOA.Core.Permission
{
    /// <summary>
    /// 刷新权限缓存的开放接口
    /// </summary>
    public static class PermissionRefresh
    {
        public static void Refresh()
        {
            PermissionInspector.Instance.RefreshPermission();
        }
    }
}
