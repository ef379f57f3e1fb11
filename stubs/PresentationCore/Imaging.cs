// Stand-in for WPF's PresentationCore (tests only, see PresentationCore.csproj): BitmapImage as the program's
// states and actions hold it, empty (new BitmapImage()) or with its StreamSource. It decodes nothing: the decoding
// members (BeginInit, EndInit, CacheOption, CreateOptions, Freeze) are left out, so the program's decode of a frame
// or thumbnail fails here, as WPF cannot run on Linux.
using System.IO;

namespace System.Windows.Media.Imaging
{
    public class BitmapImage
    {
        public Stream? StreamSource { get; set; }
    }
}
