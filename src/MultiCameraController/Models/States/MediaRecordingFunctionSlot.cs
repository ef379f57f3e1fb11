/*
 * Names the two recording media slots; A is the zero default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 記録メディアのスロット(メディア一覧の位置)
    /// </summary>
    public enum MediaRecordingFunctionSlot
    {
        A,
        B
    }
}
