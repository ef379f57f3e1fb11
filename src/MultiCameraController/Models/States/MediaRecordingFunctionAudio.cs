/*
 * Off/On setting for audio recording; Off is the zero default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 音声記録
    /// </summary>
    public enum MediaRecordingFunctionAudio
    {
        Off,
        On
    }
}
