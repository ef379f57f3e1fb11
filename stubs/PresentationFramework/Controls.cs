// Stand-in for WPF's PresentationFramework (tests only, see PresentationFramework.csproj): the base class of the
// program's patch rectangle control and the line type its methods return, without members, so that the types and
// methods naming that control load.
namespace System.Windows.Controls
{
    public class Canvas
    {
    }
}

namespace System.Windows.Shapes
{
    public class Line
    {
    }
}
