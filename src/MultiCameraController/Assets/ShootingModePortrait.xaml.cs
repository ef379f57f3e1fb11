/*
 * WPF UserControl code-behind with no state or handlers, whose constructor only calls
 * InitializeComponent for its XAML.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// ShootingModePortrait.xaml の相互作用ロジック
    /// </summary>
    public partial class ShootingModePortrait : UserControl
    {
        public ShootingModePortrait()
        {
            InitializeComponent();
        }
    }
}
