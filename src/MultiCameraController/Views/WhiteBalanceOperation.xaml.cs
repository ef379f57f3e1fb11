/*
 * Code-behind for the white balance panel; it only loads the XAML content and adds no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// ホワイトバランスの操作パネル
    /// </summary>
    public partial class WhiteBalanceOperation : UserControl
    {
        public WhiteBalanceOperation()
        {
            InitializeComponent();
        }
    }
}
