/*
 * Holds one RGB triple as doubles; its scale depends on the conversion step that produced it.
 */
namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// RGB型のデータ
    /// </summary>
    public class RGBColorSpace
    {
        /// <summary>R値</summary>
        public double Red { get; set; }

        /// <summary>G値</summary>
        public double Green { get; set; }

        /// <summary>B値</summary>
        public double Blue { get; set; }

        /// <summary>
        /// RGBの中の最大の値を求める
        /// </summary>
        /// <returns>R,G,Bの最大値</returns>
        public double Max()
        {
            // Returns the largest channel exactly as stored, so an all-negative triple such as
            // (-1, -2, -3) gives -1.
            return Math.Max(Math.Max(Red, Green), Blue);
        }
    }
}
