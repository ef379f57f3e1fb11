namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// ベクトルスコープモードのコンボボックスの項目(選択番号がモードになる)
    /// </summary>
    public class VecScopeModeSelectorSource
    {
        /// <summary>
        /// 表示名
        /// </summary>
        public string VecScopeModeName { get; set; }
    }
}
