/*
 * Code-behind for the other functions panel; it only loads the XAML content and adds no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// その他の機能の操作パネル
    /// </summary>
    public partial class OtherFunctionOperation : UserControl
    {
        public OtherFunctionOperation()
        {
            InitializeComponent();
        }
    }
}
