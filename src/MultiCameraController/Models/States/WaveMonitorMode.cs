/*
 * Lists waveform monitor modes; Y is the zero value and default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 波形モニターの表示モード
    /// </summary>
    public enum WaveMonitorMode
    {
        Y,
        RGB
    }
}
