/*
 * Lists waveform monitor draw colors; Red is the zero default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 波形モニターの描画色
    /// </summary>
    public enum WaveMonitorDrawColor
    {
        Red,
        Green,
        Blue,
        Y
    }
}
