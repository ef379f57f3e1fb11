/*
 * Holds the four corner points of a quadrilateral as read-only values that are set once in the
 * constructor.
 */
using Point = System.Drawing.Point;

namespace MultiCameraController.Views
{
    public class RectanglePoints
    {
        /// <summary>
        /// Takes the corners clockwise from the top left; nothing checks that they form a
        /// rectangle.
        /// </summary>
        public RectanglePoints(Point topLeft, Point topRight, Point bottomRight, Point bottomLeft)
        {
            TopLeft = topLeft;
            TopRight = topRight;
            BottomRight = bottomRight;
            BottomLeft = bottomLeft;
        }

        public Point TopLeft { get; }
        public Point TopRight { get; }
        public Point BottomRight { get; }
        public Point BottomLeft { get; }
    }
}
