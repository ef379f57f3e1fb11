/*
 * WPF UserControl code-behind whose only work is the generated InitializeComponent call that loads
 * its XAML content.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// ShootingModeLowLight.xaml の相互作用ロジック
    /// </summary>
    public partial class ShootingModeLowLight : UserControl
    {
        public ShootingModeLowLight()
        {
            InitializeComponent();
        }
    }
}
