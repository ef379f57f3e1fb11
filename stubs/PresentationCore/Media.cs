// Stand-in for WPF's PresentationCore (tests only, see PresentationCore.csproj): the colour and image types that
// the program's colour-matching states hold, and the brush that its LUT settings and patch rectangles make, with
// only the members the program's tested paths call.
namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };

        public static Color FromRgb(byte r, byte g, byte b) => FromArgb(255, r, g, b);
    }

    public abstract class ImageSource
    {
    }
}

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : System.Windows.Media.ImageSource
    {
    }
}

namespace System.Windows
{
    /// <summary>WPF's Visibility, which the live tiles' view model keeps for its overlays.</summary>
    public enum Visibility
    {
        Visible,
        Hidden,
        Collapsed,
    }
}

namespace System.Windows.Media
{
    public abstract class Brush
    {
    }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) => Color = color;

        public Color Color { get; set; }
    }
}
