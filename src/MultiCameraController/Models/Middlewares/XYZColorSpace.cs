namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// XYZ型のデータ
    /// </summary>
    public class XYZColorSpace
    {
        /// <summary>X値</summary>
        public double X { get; set; }

        /// <summary>Y値</summary>
        public double Y { get; set; }

        /// <summary>Z値</summary>
        public double Z { get; set; }
    }
}
