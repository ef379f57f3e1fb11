/*
 * Lists sub recording settings; Off is the zero value and default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// サブ記録
    /// </summary>
    public enum MediaRecordingFunctionSub
    {
        Off,
        On,
        SubRecordingOff
    }
}
