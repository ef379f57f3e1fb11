/*
 * Contract for actions that request image initialization for the camera with the given MAC
 * address.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 映像の初期化を求めるアクション
    /// </summary>
    public interface IImageInitializedAction : IAction
    {
        string MacAddress { get; }
    }
}
