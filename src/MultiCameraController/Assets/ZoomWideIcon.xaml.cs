/*
 * WPF UserControl code-behind that only calls InitializeComponent, leaving all of its content to
 * the paired XAML.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// ZoomWideIcon.xaml の相互作用ロジック
    /// </summary>
    public partial class ZoomWideIcon : UserControl
    {
        public ZoomWideIcon()
        {
            InitializeComponent();
        }
    }
}
