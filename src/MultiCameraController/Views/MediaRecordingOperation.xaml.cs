/*
 * Code-behind for the media recording panel; it only loads the XAML content and adds no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// メディア記録の操作パネル
    /// </summary>
    public partial class MediaRecordingOperation : UserControl
    {
        public MediaRecordingOperation()
        {
            InitializeComponent();
        }
    }
}
