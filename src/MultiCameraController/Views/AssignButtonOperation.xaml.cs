/*
 * Code-behind for the assign button panel; it only loads the XAML content and adds no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// アサインボタンの操作パネル
    /// </summary>
    public partial class AssignButtonOperation : UserControl
    {
        public AssignButtonOperation()
        {
            InitializeComponent();
        }
    }
}
