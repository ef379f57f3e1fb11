/*
 * Code-behind for the auto tracking panel; it only builds the XAML content and adds no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// オートトラッキング(アドオン)の操作パネル
    /// </summary>
    public partial class AutoTrackingOperation : UserControl
    {
        public AutoTrackingOperation()
        {
            InitializeComponent();
        }
    }
}
