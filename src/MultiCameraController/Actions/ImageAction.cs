/*
 * Declares an action pairing a camera MAC address with a fetched WPF BitmapImage.
 */
using System.Windows.Media.Imaging;

namespace MultiCameraController.Actions
{
    public class ImageFetchedAction : Redux.IAction
    {
        public string MacAddress { get; set; }

        public BitmapImage Image { get; set; }
    }
}
