/*
 * Contract for actions that request a metadata stream stop for the camera with the given MAC
 * address.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// メタデータストリームの停止を求めるアクション
    /// </summary>
    public interface IStopMetaDataStreamAction : IAction
    {
        string MacAddress { get; }
    }
}
