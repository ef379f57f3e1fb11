/*
 * Code-behind for the preset panel; it only loads the XAML content and adds no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// プリセットの操作パネル
    /// </summary>
    public partial class PresetOperation : UserControl
    {
        public PresetOperation()
        {
            InitializeComponent();
        }
    }
}
