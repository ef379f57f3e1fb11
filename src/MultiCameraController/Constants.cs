namespace MultiCameraController
{
    /// <summary>
    /// アプリケーション共通の定数
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// 映像上の相対座標の最大値(カメラとやり取りする座標・大きさは0～この値)
        /// </summary>
        public const int RelativeMaximum = 10000;

        /// <summary>
        /// ズーム制御が無効の時に表示するシルエットの大きさのレベル(1～5の中間)
        /// </summary>
        public const int SilhouetteDefaultLevel = 3;
    }
}
