// Stand-in for CameraDiscoveryCore (not served by any registry here): the discovery store's actions.
using CameraDiscoveryCore.Models.States;
using Redux;

namespace CameraDiscoveryCore.Actions
{
    /// <summary>カメラ探索の要求</summary>
    public class FindCameraRequestAction : IAction
    {
    }

    /// <summary>カメラ探索の完了(見つかったカメラ)</summary>
    public class FindCameraCompletedAction : IAction
    {
        public List<CameraInfo> CameraInfoList { get; init; } = new List<CameraInfo>();
    }
}
