/*
 * Code-behind for the image detail panel; it only loads the XAML content and adds no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// 画質調整の操作パネル
    /// </summary>
    public partial class ImageDetailOperation : UserControl
    {
        public ImageDetailOperation()
        {
            InitializeComponent();
        }
    }
}
