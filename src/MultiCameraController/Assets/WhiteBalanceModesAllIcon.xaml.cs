/*
 * WPF UserControl code-behind whose sole constructor step is InitializeComponent, which builds the
 * visual tree declared in the XAML.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// WhiteBalanceModesAllIcon.xaml の相互作用ロジック
    /// </summary>
    public partial class WhiteBalanceModesAllIcon : UserControl
    {
        public WhiteBalanceModesAllIcon()
        {
            InitializeComponent();
        }
    }
}
