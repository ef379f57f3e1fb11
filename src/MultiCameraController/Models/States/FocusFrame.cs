/*
 * Holds a focus frame's integer X and Y position, width and height, all zero until set.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// フォーカス枠
    /// </summary>
    public class FocusFrame
    {
        public int XPosition { get; set; }

        public int YPosition { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
