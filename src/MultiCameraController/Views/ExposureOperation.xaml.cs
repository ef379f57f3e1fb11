/*
 * Code-behind for the exposure panel; it only loads the XAML content and adds no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// 露出の操作パネル
    /// </summary>
    public partial class ExposureOperation : UserControl
    {
        public ExposureOperation()
        {
            InitializeComponent();
        }
    }
}
