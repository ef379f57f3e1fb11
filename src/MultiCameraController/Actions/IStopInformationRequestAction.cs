/*
 * Contract for actions that request a stop to information fetching for the camera with the given
 * MAC address.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 情報取得の停止を求めるアクション
    /// </summary>
    public interface IStopInformationRequestAction : IAction
    {
        string MacAddress { get; }
    }
}
