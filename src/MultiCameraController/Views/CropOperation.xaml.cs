/*
 * Code-behind for the crop panel; it only loads the XAML content and adds no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// 切り出し枠の操作パネル
    /// </summary>
    public partial class CropOperation : UserControl
    {
        public CropOperation()
        {
            InitializeComponent();
        }
    }
}
