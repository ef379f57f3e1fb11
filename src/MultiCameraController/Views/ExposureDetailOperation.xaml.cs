/*
 * Code-behind for the exposure detail panel; it only loads the XAML content and adds no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// 露出詳細の操作パネル
    /// </summary>
    public partial class ExposureDetailOperation : UserControl
    {
        public ExposureDetailOperation()
        {
            InitializeComponent();
        }
    }
}
