/*
 * WPF UserControl code-behind in which the constructor loads the XAML-defined content via
 * InitializeComponent and holds no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// SortArrowAscendSvg.xaml の相互作用ロジック
    /// </summary>
    public partial class SortArrowAscendSvg : UserControl
    {
        public SortArrowAscendSvg()
        {
            InitializeComponent();
        }
    }
}
