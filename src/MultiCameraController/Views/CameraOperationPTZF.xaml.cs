/*
 * Code-behind of a WPF user control; its constructor only loads the XAML layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// パン・チルト・ズーム・フォーカスの操作パネル
    /// </summary>
    public partial class CameraOperationPTZF : UserControl
    {
        public CameraOperationPTZF()
        {
            InitializeComponent();
        }
    }
}
