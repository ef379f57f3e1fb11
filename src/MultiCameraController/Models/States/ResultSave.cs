/*
 * Lists save results; None is the zero value and default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 保存の結果
    /// </summary>
    public enum ResultSave
    {
        None,
        Success,
        Failure
    }
}
