/*
 * Code-behind for the export dialog that lets the user pick a target file in a SaveFileDialog and
 * stores the chosen path in ExportDialogViewModel.FilePath.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using MultiCameraController.ViewModels;

namespace MultiCameraController.Views
{
    /// <summary>
    /// エクスポートダイアログ
    /// </summary>
    public partial class ExportDialog : UserControl
    {
        public ExportDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 保存先のファイルを選ぶ
        /// </summary>
        private void OnBrowseClick(object sender, RoutedEventArgs e)
        {
            var dialog = new SaveFileDialog { Filter = Properties.Resources.fileFileterJson };
            // ShowDialog returns a nullable bool; cancelling gives false, which leaves FilePath
            // unchanged.
            if (dialog.ShowDialog() == true)
            {
                ((ExportDialogViewModel)DataContext).FilePath = dialog.FileName;
            }
        }
    }
}
