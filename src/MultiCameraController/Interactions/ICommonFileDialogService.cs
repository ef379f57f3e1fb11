namespace MultiCameraController.Interactions
{
    /// <summary>
    /// ファイル選択ダイアログを表示するサービス
    /// </summary>
    public interface ICommonFileDialogService
    {
        /// <summary>
        /// ファイル選択ダイアログを表示する
        /// </summary>
        /// <param name="settings">ダイアログの設定(選択されたファイル名が入る)</param>
        /// <returns>ファイルが選択されたかどうか</returns>
        bool ShowDialog(OpenFileDialogSettings settings);
    }
}
