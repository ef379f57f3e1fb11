/*
 * Code-behind for the camera tile list that reports each size change to CameraImageListViewModel
 * as an ActualSize; nothing is sent while DataContext is another type.
 */
using System.Windows.Controls;
using MultiCameraController.Interactions;
using MultiCameraController.ViewModels;

namespace MultiCameraController.Views
{
    /// <summary>
    /// カメラ映像の一覧(タイル)
    /// </summary>
    public partial class CameraImageList : UserControl
    {
        public CameraImageList()
        {
            InitializeComponent();
            // ActualWidth and ActualHeight are read when the event fires, so the view model always
            // gets the size after layout, not the requested size.
            SizeChanged += (s, e) => (DataContext as CameraImageListViewModel)?.OnListSizeChanged.Execute(new ActualSize { Width = ActualWidth, Height = ActualHeight });
        }
    }
}
