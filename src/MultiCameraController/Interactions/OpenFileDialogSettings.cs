namespace MultiCameraController.Interactions
{
    /// <summary>
    /// ファイル選択ダイアログの設定
    /// </summary>
    public class OpenFileDialogSettings
    {
        /// <summary>
        /// ファイルの種類のフィルタ
        /// </summary>
        public string Filter { get; set; } = string.Empty;

        /// <summary>
        /// ダイアログのタイトル
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// 選択されたファイル名
        /// </summary>
        public string? FileName { get; set; }
    }
}
