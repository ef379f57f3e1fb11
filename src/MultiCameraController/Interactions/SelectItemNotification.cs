namespace MultiCameraController.Interactions
{
    /// <summary>
    /// 状態の項目に対応する一覧の項目を選択させる要求
    /// </summary>
    /// <typeparam name="TFollow">選択すべき状態の項目</typeparam>
    /// <typeparam name="TView">一覧の項目</typeparam>
    public class SelectItemNotification<TFollow, TView> : IContext
    {
        /// <summary>
        /// 選択すべき状態の項目
        /// </summary>
        public List<TFollow> FollowTarget { get; set; } = new List<TFollow>();

        /// <summary>
        /// 状態の項目から、対応する一覧の項目かを判定する関数を作る
        /// </summary>
        public Func<TFollow, Func<TView, bool>> FindingPredicateCreator { get; set; }
    }
}
