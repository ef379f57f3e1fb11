/*
 * Code-behind for the trace settings dialog; it only loads the XAML content, no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// トレース設定ダイアログ
    /// </summary>
    public partial class TraceConfigDialog : UserControl
    {
        public TraceConfigDialog()
        {
            InitializeComponent();
        }
    }
}
