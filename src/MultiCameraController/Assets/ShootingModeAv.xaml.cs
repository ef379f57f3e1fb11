/*
 * WPF UserControl code-behind whose constructor only calls InitializeComponent to build the visual
 * tree from its XAML.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// ShootingModeAv.xaml の相互作用ロジック
    /// </summary>
    public partial class ShootingModeAv : UserControl
    {
        public ShootingModeAv()
        {
            InitializeComponent();
        }
    }
}
