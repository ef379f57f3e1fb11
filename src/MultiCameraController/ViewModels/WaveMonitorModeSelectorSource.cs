using MultiCameraController.Models.States;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// 波形モニターモードのコンボボックスの項目
    /// </summary>
    public class WaveMonitorModeSelectorSource
    {
        /// <summary>
        /// 表示名
        /// </summary>
        public string WaveMonitorModeName { get; set; }

        /// <summary>
        /// 波形モニターモード
        /// </summary>
        public WaveMonitorMode WaveMonitorMode { get; set; }
    }
}
