namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// model-specific (JSON) で返るカメラの機種固有情報
    /// </summary>
    public class WebviewModelSpecific
    {
        /// <summary>
        /// 絞り値(×100)ごとのF値(×100)とNDフィルター(×100)の組み合わせ
        /// </summary>
        public Dictionary<int, FnoNdCombination> DiaphragmToFnoNdCombination { get; set; }

        /// <summary>
        /// 機種が持つ撮影モード
        /// </summary>
        public List<string> ShootingModeList { get; set; }

        /// <summary>
        /// F値とNDフィルターの組み合わせ
        /// </summary>
        public class FnoNdCombination
        {
            public double Fno { get; set; }

            public int Nd { get; set; }
        }
    }
}
