/*
 * Code-behind for the save settings dialog; it only loads the XAML content, no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// 設定保存ダイアログ
    /// </summary>
    public partial class SaveSettingDialog : UserControl
    {
        public SaveSettingDialog()
        {
            InitializeComponent();
        }
    }
}
