/*
 * Code-behind for the camera search dialog; it only loads the XAML content, no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// 接続カメラ選択ダイアログ
    /// </summary>
    public partial class FindCameraDialog : UserControl
    {
        public FindCameraDialog()
        {
            InitializeComponent();
        }
    }
}
