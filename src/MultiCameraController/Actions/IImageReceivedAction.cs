/*
 * Contract for actions that report a received image for the camera with the given MAC address.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 映像を受信したアクション
    /// </summary>
    public interface IImageReceivedAction : IAction
    {
        string MacAddress { get; }
    }
}
