/*
 * Off/On setting for chunk recording; Off is the zero default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// チャンク記録
    /// </summary>
    public enum MediaRecordingFunctionChunk
    {
        Off,
        On
    }
}
