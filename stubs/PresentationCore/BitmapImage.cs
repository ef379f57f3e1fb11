// Stand-in for WPF's PresentationCore (tests only, see PresentationCore.csproj): the image type that the program's
// states hold, with the members the reducers read. The states make an empty one as their initial thumbnail; the
// tests never draw it.
using System.IO;

namespace System.Windows.Media.Imaging
{
    public class BitmapImage
    {
        public Stream? StreamSource { get; set; }
    }
}
