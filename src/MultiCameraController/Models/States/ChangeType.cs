/*
 * Kinds of change recorded alongside a value; Initial is both the first member and the default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 変更の種類
    /// </summary>
    public enum ChangeType
    {
        Initial,
        Restored,
        Increased,
        Decreased,
        ValueChanged,
        OrderChanged,
        Video
    }
}
