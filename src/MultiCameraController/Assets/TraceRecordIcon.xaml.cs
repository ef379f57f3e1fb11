/*
 * WPF UserControl code-behind that defines no behaviour and loads its XAML-defined visuals through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// TraceRecordIcon.xaml の相互作用ロジック
    /// </summary>
    public partial class TraceRecordIcon : UserControl
    {
        public TraceRecordIcon()
        {
            InitializeComponent();
        }
    }
}
