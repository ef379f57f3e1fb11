/*
 * Code-behind for the PTZF panel; it only loads the XAML content and adds no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// パン・チルト・ズーム・フォーカスの操作パネル
    /// </summary>
    public partial class PtzfOperation : UserControl
    {
        public PtzfOperation()
        {
            InitializeComponent();
        }
    }
}
