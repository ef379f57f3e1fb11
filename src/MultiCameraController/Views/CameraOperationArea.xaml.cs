/*
 * Code-behind of a WPF user control; its constructor only loads the XAML layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// カメラ操作エリア(操作パネルを並べる)
    /// </summary>
    public partial class CameraOperationArea : UserControl
    {
        public CameraOperationArea()
        {
            InitializeComponent();
        }
    }
}
