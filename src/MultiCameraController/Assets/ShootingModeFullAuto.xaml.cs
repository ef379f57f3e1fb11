/*
 * WPF UserControl code-behind with no logic beyond loading its XAML markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// ShootingModeFullAuto.xaml の相互作用ロジック
    /// </summary>
    public partial class ShootingModeFullAuto : UserControl
    {
        public ShootingModeFullAuto()
        {
            InitializeComponent();
        }
    }
}
