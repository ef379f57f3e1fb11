/*
 * Code-behind for the auto loop panel; beyond InitializeComponent it holds no logic of its own.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// オートループ(アドオン)の操作パネル
    /// </summary>
    public partial class AutoLoopOperation : UserControl
    {
        public AutoLoopOperation()
        {
            InitializeComponent();
        }
    }
}
