/*
 * Code-behind for the group management part; it only loads the XAML content, no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// グループ管理(カメラ管理ダイアログの中)
    /// </summary>
    public partial class GroupManagement : UserControl
    {
        public GroupManagement()
        {
            InitializeComponent();
        }
    }
}
