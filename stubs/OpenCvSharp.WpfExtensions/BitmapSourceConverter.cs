// Stand-in for OpenCvSharp4.WpfExtensions, written for MultiCameraController: holds only the conversions
// between OpenCvSharp's Mat and WPF's BitmapSource that the program calls (8-bit images with 1, 3 or 4 channels).
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace OpenCvSharp.WpfExtensions
{
    /// <summary>
    /// Converts between Mat and BitmapSource by copying the pixels row by row.
    /// </summary>
    public static class BitmapSourceConverter
    {
        /// <summary>
        /// Copies the pixels of a BitmapSource into a Mat of the same size and number of channels.
        /// </summary>
        public static void ToMat(this BitmapSource src, Mat dst)
        {
            if (src == null)
            {
                throw new ArgumentNullException(nameof(src));
            }
            if (dst == null)
            {
                throw new ArgumentNullException(nameof(dst));
            }
            if (src.PixelWidth != dst.Width || src.PixelHeight != dst.Height)
            {
                throw new ArgumentException("size of src must be equal to size of dst");
            }

            int channels = src.Format.BitsPerPixel / 8;
            if (dst.Depth() != MatType.CV_8U || dst.Channels() != channels)
            {
                throw new ArgumentException("number of channels of src and dst must be the same 8-bit layout");
            }

            int stride = src.PixelWidth * channels;
            var pixels = new byte[stride * src.PixelHeight];
            src.CopyPixels(pixels, stride, 0);

            for (int y = 0; y < src.PixelHeight; y++)
            {
                Marshal.Copy(pixels, y * stride, dst.Ptr(y), stride);
            }
        }

        /// <summary>
        /// Makes a BitmapSource (Gray8, Bgr24 or Bgra32) from an 8-bit Mat with 1, 3 or 4 channels.
        /// </summary>
        public static BitmapSource ToBitmapSource(this Mat src)
        {
            if (src == null)
            {
                throw new ArgumentNullException(nameof(src));
            }
            if (src.Depth() != MatType.CV_8U)
            {
                throw new ArgumentException("depth of src must be 8-bit");
            }

            PixelFormat format = src.Channels() switch
            {
                1 => PixelFormats.Gray8,
                3 => PixelFormats.Bgr24,
                4 => PixelFormats.Bgra32,
                _ => throw new ArgumentException("number of channels of src must be 1, 3 or 4"),
            };

            int stride = src.Width * src.Channels();
            var pixels = new byte[stride * src.Height];
            for (int y = 0; y < src.Height; y++)
            {
                Marshal.Copy(src.Ptr(y), pixels, y * stride, stride);
            }

            var bitmap = BitmapSource.Create(src.Width, src.Height, 96, 96, format, null, pixels, stride);
            bitmap.Freeze();
            return bitmap;
        }
    }
}
