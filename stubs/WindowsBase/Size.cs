// Stand-in for WPF's WindowsBase (tests only, see WindowsBase.csproj): the Size that the program's camera
// information holds (the resolutions of the outputs and of the recording), with the members the program uses.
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
