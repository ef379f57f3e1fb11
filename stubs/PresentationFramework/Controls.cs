// Stand-in for WPF's PresentationFramework (tests only, see PresentationFramework.csproj): the patch rectangle
// control's base class (a Canvas keeping its values as dependency properties), the lines that the control makes
// for its outline, and the grid lengths that the colour-matching view models give their display modes.
namespace System.Windows.Controls
{
    public class Canvas : DependencyObject
    {
    }
}

namespace System.Windows.Shapes
{
    public abstract class Shape
    {
        public System.Windows.Media.Brush? Stroke { get; set; }

        public double StrokeThickness { get; set; }
    }

    public sealed class Line : Shape
    {
        public double X1 { get; set; }

        public double Y1 { get; set; }

        public double X2 { get; set; }

        public double Y2 { get; set; }
    }
}

namespace System.Windows
{
    public enum GridUnitType
    {
        Auto,
        Pixel,
        Star,
    }

    public struct GridLength
    {
        public GridLength(double pixels)
            : this(pixels, GridUnitType.Pixel)
        {
        }

        public GridLength(double value, GridUnitType type)
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; }

        public GridUnitType GridUnitType { get; }
    }
}
