/*
 * Code-behind for the OSD menu panel; it only loads the XAML content, no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// OSDメニューの操作パネル
    /// </summary>
    public partial class OSDMenuOperation : UserControl
    {
        public OSDMenuOperation()
        {
            InitializeComponent();
        }
    }
}
