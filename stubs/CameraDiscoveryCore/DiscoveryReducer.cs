// Stand-in for CameraDiscoveryCore (not served by any registry here): the discovery store's reducer.
using CameraDiscoveryCore.Actions;
using CameraDiscoveryCore.Models.States;
using Redux;

namespace CameraDiscoveryCore
{
    /// <summary>カメラ探索の状態を更新する</summary>
    public static class DiscoveryReducer
    {
        public static DiscoveryState Reduce(DiscoveryState state, IAction action)
        {
            return action switch
            {
                FindCameraRequestAction => new DiscoveryState
                {
                    CanFind = new ChangedValue<bool>(false, true),
                    CameraInfoList = new ChangedValue<List<CameraInfo>>(state.CameraInfoList.Entity, false),
                },
                FindCameraCompletedAction completed => new DiscoveryState
                {
                    CanFind = new ChangedValue<bool>(true, true),
                    CameraInfoList = new ChangedValue<List<CameraInfo>>(completed.CameraInfoList, true),
                },
                _ => new DiscoveryState
                {
                    CanFind = new ChangedValue<bool>(state.CanFind.Entity, false),
                    CameraInfoList = new ChangedValue<List<CameraInfo>>(state.CameraInfoList.Entity, false),
                },
            };
        }
    }
}
