// Stand-in for CameraDiscoveryCore (not served by any registry here): the discovery store's state.
namespace CameraDiscoveryCore.Models.States
{
    /// <summary>カメラ探索の状態</summary>
    public class DiscoveryState
    {
        /// <summary>探索を始められるか(探索中はfalse)</summary>
        public ChangedValue<bool> CanFind { get; init; } = new ChangedValue<bool>(true, false);

        /// <summary>見つかったカメラ</summary>
        public ChangedValue<List<CameraInfo>> CameraInfoList { get; init; } = new ChangedValue<List<CameraInfo>>(new List<CameraInfo>(), false);
    }

    /// <summary>値と、直前のアクションで変わったかどうか</summary>
    public class ChangedValue<T>
    {
        public ChangedValue(T entity, bool isChanged)
        {
            Entity = entity;
            IsChanged = isChanged;
        }

        public T Entity { get; }

        public bool IsChanged { get; }
    }
}
