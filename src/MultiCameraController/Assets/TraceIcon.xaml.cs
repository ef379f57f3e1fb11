/*
 * WPF UserControl code-behind whose constructor's sole step is InitializeComponent, which builds
 * the XAML content.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// TraceIcon.xaml の相互作用ロジック
    /// </summary>
    public partial class TraceIcon : UserControl
    {
        public TraceIcon()
        {
            InitializeComponent();
        }
    }
}
