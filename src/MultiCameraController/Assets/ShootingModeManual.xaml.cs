/*
 * WPF UserControl code-behind in which the constructor loads the XAML-defined visuals via
 * InitializeComponent and does nothing else.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// ShootingModeManual.xaml の相互作用ロジック
    /// </summary>
    public partial class ShootingModeManual : UserControl
    {
        public ShootingModeManual()
        {
            InitializeComponent();
        }
    }
}
