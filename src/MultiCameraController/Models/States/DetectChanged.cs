namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 値と、その値が直前のアクションで変更されたかを保持するクラス
    /// </summary>
    /// <typeparam name="T">値の型</typeparam>
    public class DetectChanged<T>
    {
        /// <summary>
        /// 値
        /// </summary>
        public T Entity { get; set; }

        /// <summary>
        /// 直前のアクションで変更されたか
        /// </summary>
        public bool IsChanged { get; set; }

        /// <summary>
        /// 変更の種類
        /// </summary>
        public ChangeType ChangeType { get; set; } = ChangeType.Initial;

        /// <summary>
        /// 値を変更済みとして設定する(このインスタンスにも反映する)
        /// </summary>
        /// <param name="entity">新しい値</param>
        /// <param name="type">変更の種類</param>
        /// <returns>変更後の値</returns>
        public DetectChanged<T> Changed(T entity, ChangeType type = ChangeType.ValueChanged)
        {
            Entity = entity;
            IsChanged = true;
            ChangeType = type;
            return new DetectChanged<T>() { Entity = entity, IsChanged = true, ChangeType = type };
        }

        /// <summary>
        /// 値を未変更として返す
        /// </summary>
        /// <returns>未変更の値</returns>
        public DetectChanged<T> Unchanged()
        {
            return new DetectChanged<T>() { Entity = Entity, IsChanged = false, ChangeType = ChangeType };
        }
    }
}
