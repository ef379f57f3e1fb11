/*
 * WPF UserControl code-behind whose constructor loads its XAML content through InitializeComponent
 * and nothing else.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// ZoomTeleIcon.xaml の相互作用ロジック
    /// </summary>
    public partial class ZoomTeleIcon : UserControl
    {
        public ZoomTeleIcon()
        {
            InitializeComponent();
        }
    }
}
