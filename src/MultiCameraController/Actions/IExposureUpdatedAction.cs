/*
 * Contract for actions that report updated exposure information for one camera, identified by MAC
 * address.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 露出情報の更新アクション
    /// </summary>
    public interface IExposureUpdatedAction : IAction
    {
        string MacAddress { get; }
    }
}
