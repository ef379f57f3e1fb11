/*
 * Result of a usability check. Enable is the first member, so it is the default value.
 */
namespace MultiCameraController.Dependency
{
    /// <summary>
    /// 機能の使用可否
    /// </summary>
    public enum CanUseStatus
    {
        Enable,
        Disable
    }
}
