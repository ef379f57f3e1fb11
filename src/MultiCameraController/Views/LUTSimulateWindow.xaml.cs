/*
 * Turns mouse input on the LUT simulation view into view model commands. Clicks on the four images
 * go through ToPixel, which maps the display position to the bitmap's pixel coordinates, and each
 * image sends the result to its own command, null when no bitmap is shown or the image has no size
 * yet. A press or a left-button drag on the Lab color map sends the display position, truncated to
 * integers and not scaled, to MovedCursorCommand.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using MultiCameraController.ViewModels;
using Point = System.Drawing.Point;

namespace MultiCameraController.Views
{
    /// <summary>
    /// LUTシミュレーション画面
    /// 画像のクリック位置は画像の画素の座標で ViewModel へ渡す
    /// </summary>
    public partial class LUTSimulateWindow : UserControl
    {
        public LUTSimulateWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cast runs on every use, so a DataContext of any other type throws when a handler
        /// fires.
        /// </summary>
        private LUTSimulateWindowViewModel ViewModel => (LUTSimulateWindowViewModel)DataContext;

        private void ReferenceImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ViewModel.ReferenceImageClickedCommand.Execute(ToPixel(sender, e));
        }

        private void TargetImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ViewModel.TargetImageClickedCommand.Execute(ToPixel(sender, e));
        }

        private void SimulatedTargetImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ViewModel.SimulatedTargetImageClickedCommand.Execute(ToPixel(sender, e));
        }

        private void EditedTargetImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ViewModel.EditedTargetImageClickedCommand.Execute(ToPixel(sender, e));
        }

        /// <summary>
        /// Lab色相円(200×200で表示)の押された位置を渡す
        /// </summary>
        private void LabColorMap_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MoveCursor(e.GetPosition((IInputElement)sender));
        }

        private void LabColorMap_MouseMove(object sender, MouseEventArgs e)
        {
            // Only moves with the left button held count, so dragging keeps updating the cursor
            // while plain hovering does nothing.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                MoveCursor(e.GetPosition((IInputElement)sender));
            }
        }

        private void MoveCursor(System.Windows.Point position)
        {
            // Truncation drops the fraction, e.g. a position of (12.9, 7.2) is sent as (12, 7).
            ViewModel.MovedCursorCommand.Execute(new Point((int)position.X, (int)position.Y));
        }

        /// <summary>
        /// 表示上のクリック位置を画像の画素の座標にする
        /// </summary>
        private static Point? ToPixel(object sender, MouseButtonEventArgs e)
        {
            var image = (Image)sender;
            // A source that is not a BitmapSource has no pixel size, and a zero displayed size
            // would make the scale below meaningless, so both cases give null.
            if (image.Source is not BitmapSource bitmap || image.ActualWidth == 0 || image.ActualHeight == 0)
            {
                return null;
            }

            var position = e.GetPosition(image);
            // Each axis is scaled by pixel size over displayed size and truncated; e.g. a
            // 1920-pixel-wide bitmap shown 480 wide maps a click at X 100.5 to (int)(100.5 × 1920
            // / 480) = 402.
            return new Point((int)(position.X * bitmap.PixelWidth / image.ActualWidth), (int)(position.Y * bitmap.PixelHeight / image.ActualHeight));
        }
    }
}
