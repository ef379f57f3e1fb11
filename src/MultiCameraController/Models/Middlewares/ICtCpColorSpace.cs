namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// ICtCp型のデータ
    /// </summary>
    public class ICtCpColorSpace
    {
        /// <summary>I値</summary>
        public double I { get; set; }

        /// <summary>Ct値</summary>
        public double Ct { get; set; }

        /// <summary>Cp値</summary>
        public double Cp { get; set; }
    }
}
