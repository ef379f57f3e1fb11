/*
 * Splits a bitmap into three single-channel images for a histogram. The pixels are copied once
 * into OriginalPixels. TakeRGBElement then fills Red, Green and Blue so that each keeps one
 * channel, zeroes the other two and sets alpha to 255.
 */
using System.Windows.Media.Imaging;

namespace MultiCameraController.Models.States
{
    /// <summary>
    /// ヒストグラム用にrgb要素を抽出したクラス
    /// </summary>
    public class RGBElement
    {
        public int Element { get; private set; }

        public int Stride { get; private set; }

        public byte[] OriginalPixels { get; set; }

        public byte[] Red { get; set; }

        public byte[] Green { get; set; }

        public byte[] Blue { get; set; }

        public RGBElement(BitmapSource bmpData)
        {
            // Sizes every array at four bytes per pixel; a 2 by 3 bitmap gives 24 bytes each.
            this.Element = bmpData.PixelWidth * bmpData.PixelHeight * 4;
            this.OriginalPixels = new byte[this.Element];
            this.Red = new byte[this.Element];
            this.Green = new byte[this.Element];
            this.Blue = new byte[this.Element];
            // Bytes per row, rounded up to a whole byte. For a 32-bit format and width 2, this is
            // (64 + 7) / 8 = 8.
            this.Stride = (bmpData.PixelWidth * bmpData.Format.BitsPerPixel + 7) / 8;
            bmpData.CopyPixels(this.OriginalPixels, this.Stride, 0);

            TakeRGBElement();
        }

        /// <summary>
        /// Byte 0 of each pixel goes to Blue, byte 1 to Green and byte 2 to Red, each at its own
        /// offset, so all three arrays keep the source's four-byte layout. Calling this again after
        /// OriginalPixels changes rebuilds all three.
        /// </summary>
        public void TakeRGBElement()
        {
            for (int i = 0; i < this.OriginalPixels.Length; i += 4)
            {
                this.Red[i + 0] = 0;
                this.Red[i + 1] = 0;
                this.Red[i + 2] = this.OriginalPixels[i + 2];
                this.Red[i + 3] = 255;
                this.Green[i + 0] = 0;
                this.Green[i + 1] = this.OriginalPixels[i + 1];
                this.Green[i + 2] = 0;
                this.Green[i + 3] = 255;
                this.Blue[i + 0] = this.OriginalPixels[i + 0];
                this.Blue[i + 1] = 0;
                this.Blue[i + 2] = 0;
                this.Blue[i + 3] = 255;
            }
        }
    }
}
