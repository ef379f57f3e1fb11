/*
 * WPF UserControl code-behind whose constructor only invokes InitializeComponent, so every visual
 * comes from the accompanying XAML markup.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// TraceStopRecordingIcon.xaml の相互作用ロジック
    /// </summary>
    public partial class TraceStopRecordingIcon : UserControl
    {
        public TraceStopRecordingIcon()
        {
            InitializeComponent();
        }
    }
}
