/*
 * Code-behind for the white balance detail panel; it only loads the XAML content, adding no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// ホワイトバランス詳細の操作パネル
    /// </summary>
    public partial class WhiteBalanceDetailOperation : UserControl
    {
        public WhiteBalanceDetailOperation()
        {
            InitializeComponent();
        }
    }
}
