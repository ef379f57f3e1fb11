/*
 * Lists recording commands sent or held; Off is the zero default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 記録コマンド
    /// </summary>
    public enum MediaRecordingCommand
    {
        Off,
        On,
        RecordingStart
    }
}
