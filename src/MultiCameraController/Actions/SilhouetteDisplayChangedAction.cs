using MultiCameraController.Models.States;
using Redux;
namespace MultiCameraController.Actions
{
    /// <summary>
    /// シルエット表示設定
    /// </summary>
    public class SilhouetteDisplayChangedAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;

        /// <summary>
        /// シルエット表示設定
        /// </summary>
        public SilhouetteDisplay SilhouetteDisplay { get; set; } = SilhouetteDisplay.Off;
    }
}
