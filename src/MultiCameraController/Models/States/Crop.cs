/*
 * Holds one crop frame as an integer center, width and height in a relative space from 0 to
 * Constants.RelativeMaximum, plus width limits and a number. The static helpers convert between
 * that space and on-screen units: ToRelativeRect turns a top-left display rectangle into a rounded
 * center rectangle, and ToAbsoluteRect converts back, so a round trip can drift by rounding.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// クロップ情報
    /// </summary>
    public class Crop
    {
        /// <summary>
        /// Declared explicitly because the copy constructor would otherwise remove the implicit
        /// parameterless one that object initializers use.
        /// </summary>
        public Crop()
        {
        }

        /// <summary>
        /// コピーを作る
        /// </summary>
        /// <param name="source">元のクロップ情報</param>
        public Crop(Crop source)
        {
            // Copies each stored property one by one; a property added later must be copied here
            // too, or copies will lose it.
            Number = source.Number;
            CenterX = source.CenterX;
            CenterY = source.CenterY;
            Width = source.Width;
            WidthMin = source.WidthMin;
            WidthMax = source.WidthMax;
            Height = source.Height;
        }

        public int Number { get; set; }

        public int CenterX { get; set; }

        public int CenterY { get; set; }

        public int Width { get; set; }

        public int WidthMin { get; set; }

        public int WidthMax { get; set; }

        public int Height { get; set; }

        /// <summary>
        /// 大きさを変えられないクロップか(幅の最小と最大が同じ)
        /// </summary>
        public bool IsFixed => WidthMin == WidthMax;

        /// <summary>
        /// 表示上の値を相対値(0～RelativeMaximum)にする
        /// </summary>
        /// <param name="value">表示上の値</param>
        /// <param name="displaySize">表示の大きさ</param>
        /// <returns>相対値</returns>
        public static double ToRelative(double value, double displaySize)
        {
            // With RelativeMaximum R, value 200 on a 400-wide display gives R/2; a displaySize of
            // 0 yields infinity or NaN rather than an exception.
            return value * Constants.RelativeMaximum / displaySize;
        }

        /// <summary>
        /// 相対値(0～RelativeMaximum)を表示上の値にする
        /// </summary>
        /// <param name="value">相対値</param>
        /// <param name="displaySize">表示の大きさ</param>
        /// <returns>表示上の値</returns>
        public static double ToAbsolute(double value, double displaySize)
        {
            return value * displaySize / Constants.RelativeMaximum;
        }

        /// <summary>
        /// 表示上の枠(左上と大きさ)を相対値の枠(中心と大きさ)にする
        /// </summary>
        public static (int centerX, int centerY, int width, int height) ToRelativeRect(double left, double top, double width, double height, double displayWidth, double displayHeight)
        {
            // The center is computed in display units before scaling, and Math.Round defaults to
            // banker's rounding, so an exact .5 goes to the even integer.
            return ((int)Math.Round(ToRelative(left + width / 2, displayWidth)),
                    (int)Math.Round(ToRelative(top + height / 2, displayHeight)),
                    (int)Math.Round(ToRelative(width, displayWidth)),
                    (int)Math.Round(ToRelative(height, displayHeight)));
        }

        /// <summary>
        /// 相対値の枠(中心と大きさ)を表示上の枠(左上と大きさ)にする
        /// </summary>
        public static (double left, double top, double width, double height) ToAbsoluteRect(int centerX, int centerY, int width, int height, double displayWidth, double displayHeight)
        {
            // Using 2.0 keeps half units for odd widths: center 500 and width 101 give a left edge
            // of 449.5 before scaling.
            return (ToAbsolute(centerX - width / 2.0, displayWidth),
                    ToAbsolute(centerY - height / 2.0, displayHeight),
                    ToAbsolute(width, displayWidth),
                    ToAbsolute(height, displayHeight));
        }
    }
}
