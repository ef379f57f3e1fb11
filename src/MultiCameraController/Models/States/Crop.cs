namespace MultiCameraController.Models.States
{
    /// <summary>
    /// クロップ情報
    /// </summary>
    public class Crop
    {
        public int Number { get; set; }

        public int CenterX { get; set; }

        public int CenterY { get; set; }

        public int Width { get; set; }

        public int WidthMin { get; set; }

        public int WidthMax { get; set; }

        public int Height { get; set; }
    }
}
