/*
 * Redux action that carries the results of saving settings to cameras, keyed by string. The
 * dictionary starts empty rather than null.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// カメラへの設定保存の結果
    /// </summary>
    public class SaveSettingResultSaveUpdatedAction : IAction
    {
        public Dictionary<string, ResultSave> ResultSaveList { get; set; } = new Dictionary<string, ResultSave>();
    }
}
