/*
 * WPF UserControl code-behind with no handlers or fields, whose constructor only calls
 * InitializeComponent for its XAML content.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// UnconnectedIcon.xaml の相互作用ロジック
    /// </summary>
    public partial class UnconnectedIcon : UserControl
    {
        public UnconnectedIcon()
        {
            InitializeComponent();
        }
    }
}
