/*
 * WPF UserControl code-behind whose constructor only runs InitializeComponent, so all of its
 * appearance comes from the paired XAML.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// ShootingModeSpotLight.xaml の相互作用ロジック
    /// </summary>
    public partial class ShootingModeSpotLight : UserControl
    {
        public ShootingModeSpotLight()
        {
            InitializeComponent();
        }
    }
}
