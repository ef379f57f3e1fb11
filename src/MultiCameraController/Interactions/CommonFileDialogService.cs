/*
 * Shows a WPF OpenFileDialog with the filter and title taken from the settings object. Only when
 * the user confirms does it write the chosen path back into that same object, so callers read the
 * result from settings after a true return.
 */
using Microsoft.Win32;

namespace MultiCameraController.Interactions
{
    /// <summary>
    /// ファイル選択ダイアログ(OpenFileDialog)を表示するサービス
    /// </summary>
    public class CommonFileDialogService : ICommonFileDialogService
    {
        /// <summary>
        /// ファイル選択ダイアログを表示する
        /// </summary>
        /// <param name="settings">ダイアログの設定(選択されたファイル名が入る)</param>
        /// <returns>ファイルが選択されたかどうか</returns>
        public bool ShowDialog(OpenFileDialogSettings settings)
        {
            var dialog = new OpenFileDialog
            {
                Filter = settings.Filter,
                Title = settings.Title,
            };

            // ShowDialog returns bool?, so both false (cancel) and null count as no selection, and
            // settings.FileName is left unchanged.
            if (dialog.ShowDialog() != true)
            {
                return false;
            }

            // The path is copied only after confirmation, so a true return always comes with an
            // updated FileName.
            settings.FileName = dialog.FileName;
            return true;
        }
    }
}
