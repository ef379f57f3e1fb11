namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 重点色の情報
    /// </summary>
    public class ImportantColorData
    {
        /// <summary>
        /// 重点色のチャート番号
        /// </summary>
        public List<int> ColorIndex { get; set; }

        /// <summary>
        /// 前の画像から引き継いだ重点色の数
        /// </summary>
        public int CarriedOverColorNum { get; set; }
    }
}
