namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 波形モニター・ベクトルスコープの画像(リファレンス、適用前、適用後)
    /// </summary>
    public class InformationData
    {
        /// <summary>
        /// リファレンス画像の情報
        /// </summary>
        public InformationImage Source { get; set; }

        /// <summary>
        /// LUT適用前のターゲット画像の情報
        /// </summary>
        public InformationImage Before { get; set; }

        /// <summary>
        /// LUT適用後のターゲット画像の情報
        /// </summary>
        public InformationImage After { get; set; }
    }
}
