/*
 * Focus speed levels. None is the first member, so it is the default value.
 */
namespace MultiCameraController.Actions
{
    /// <summary>
    /// フォーカスの速度
    /// </summary>
    public enum FocusSpeedParameter
    {
        None,
        Low,
        Medium,
        High
    }
}
