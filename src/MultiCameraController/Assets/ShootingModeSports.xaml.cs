/*
 * WPF UserControl code-behind whose constructor builds the control from its XAML through
 * InitializeComponent and adds nothing.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// ShootingModeSports.xaml の相互作用ロジック
    /// </summary>
    public partial class ShootingModeSports : UserControl
    {
        public ShootingModeSports()
        {
            InitializeComponent();
        }
    }
}
