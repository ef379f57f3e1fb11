namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// Lab型のデータ
    /// </summary>
    public class LabColorSpace
    {
        /// <summary>L値</summary>
        public double L { get; set; }

        /// <summary>a値</summary>
        public double A { get; set; }

        /// <summary>b値</summary>
        public double B { get; set; }
    }
}
