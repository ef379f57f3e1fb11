/*
 * WPF UserControl code-behind with no added logic whose constructor only builds its XAML visuals
 * with InitializeComponent.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// WhiteBalanceIcon.xaml の相互作用ロジック
    /// </summary>
    public partial class WhiteBalanceIcon : UserControl
    {
        public WhiteBalanceIcon()
        {
            InitializeComponent();
        }
    }
}
