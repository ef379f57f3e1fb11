/*
 * WPF UserControl code-behind with no members besides a constructor that calls InitializeComponent
 * on its XAML.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// ShootingModeTv.xaml の相互作用ロジック
    /// </summary>
    public partial class ShootingModeTv : UserControl
    {
        public ShootingModeTv()
        {
            InitializeComponent();
        }
    }
}
