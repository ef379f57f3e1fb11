/*
 * WPF UserControl code-behind whose constructor loads its XAML content with InitializeComponent
 * and nothing more.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// StandbyIcon.xaml の相互作用ロジック
    /// </summary>
    public partial class StandbyIcon : UserControl
    {
        public StandbyIcon()
        {
            InitializeComponent();
        }
    }
}
