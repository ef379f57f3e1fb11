// Stand-in for WPF's WindowsBase (tests only, see WindowsBase.csproj): System.Windows.Size, the resolution that the
// program's output and media states hold, with the members the program uses.
namespace System.Windows
{
    public struct Size
    {
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }

        public double Height { get; set; }
    }
}
