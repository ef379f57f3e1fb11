/*
 * Code-behind for the focus panel; it only loads the XAML content and adds no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// フォーカスの操作パネル
    /// </summary>
    public partial class FocusOperation : UserControl
    {
        public FocusOperation()
        {
            InitializeComponent();
        }
    }
}
