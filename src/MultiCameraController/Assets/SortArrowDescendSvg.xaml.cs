/*
 * WPF UserControl code-behind that only calls InitializeComponent to build the visuals declared in
 * its XAML file.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// SortArrowDescendSvg.xaml の相互作用ロジック
    /// </summary>
    public partial class SortArrowDescendSvg : UserControl
    {
        public SortArrowDescendSvg()
        {
            InitializeComponent();
        }
    }
}
