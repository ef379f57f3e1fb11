/*
 * WPF UserControl code-behind whose constructor calls InitializeComponent to load its XAML and
 * does nothing else.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// TraceRecordOsdIcon.xaml の相互作用ロジック
    /// </summary>
    public partial class TraceRecordOsdIcon : UserControl
    {
        public TraceRecordOsdIcon()
        {
            InitializeComponent();
        }
    }
}
