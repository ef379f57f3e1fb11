/*
 * Code-behind for the custom picture panel; it only loads the XAML content and adds no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// カスタムピクチャーの操作パネル
    /// </summary>
    public partial class CustomPictureOperation : UserControl
    {
        public CustomPictureOperation()
        {
            InitializeComponent();
        }
    }
}
