// Stand-in for WPF's WindowsBase (tests only, see WindowsBase.csproj): System.Windows.Point, the clicked position
// that the program's click-centring actions and camera middleware pass on, with the members the program uses.
namespace System.Windows
{
    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }
}
