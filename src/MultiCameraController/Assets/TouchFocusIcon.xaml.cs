/*
 * WPF UserControl code-behind that holds no state and whose constructor only calls
 * InitializeComponent to build its XAML visuals.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// TouchFocusIcon.xaml の相互作用ロジック
    /// </summary>
    public partial class TouchFocusIcon : UserControl
    {
        public TouchFocusIcon()
        {
            InitializeComponent();
        }
    }
}
