/*
 * Code-behind for the trace panel; it only loads the XAML content and adds no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// トレースの操作パネル
    /// </summary>
    public partial class TraceOperation : UserControl
    {
        public TraceOperation()
        {
            InitializeComponent();
        }
    }
}
