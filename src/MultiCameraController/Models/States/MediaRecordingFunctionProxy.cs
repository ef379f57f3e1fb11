/*
 * Lists proxy recording settings; Off is the zero value and default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// プロキシ記録
    /// </summary>
    public enum MediaRecordingFunctionProxy
    {
        Off,
        On,
        ProxyRecordingOff
    }
}
