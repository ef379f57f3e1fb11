/*
 * Contract for actions that request a metadata stream start for the camera with the given MAC
 * address.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// メタデータストリームの開始を求めるアクション
    /// </summary>
    public interface IStartMetaDataStreamAction : IAction
    {
        string MacAddress { get; }
    }
}
