namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// RGBConversion用Model
    /// </summary>
    /// <remarks>
    /// #NOTE
    /// 座標計算、ガンマ計算などを纏めて
    /// セットにして提供することにしました。
    /// これを使って計算を行っていきます。
    /// 例：new ColorSpaceData { SelectColorGamut = SelectColorGamut.BT709; ColorTemperature =SelectColorTemperature.D65; }
    ///     new ColorSpaceData { SelectColorGamut = SelectColorGamut.BT2020; ColorTemperature =SelectColorTemperature.D65; }
    ///     :gamma = X.X
    ///     :Luminance = XXX
    ///     :BitDepth = X
    /// 確認済みの組み合わせ：BT709 + D65 の組み合わせ
    /// （2024/10/8）
    /// </remarks>
    public class ColorSpaceData
    {
        /// <summary>
        /// 色域計算期の色域情報
        /// </summary>
        public SelectColorGamut ColorGamut { get; set; }

        /// <summary>
        /// 色域計算機の色温度情報(白点)
        /// </summary>
        public SelectColorTemperature ColorTemperature { get; set; }

        /// <summary>
        /// ガンマ値（初期値2.2）
        /// </summary>
        public double Gamma { get; set; } = 2.2;

        /// <summary>
        /// 輝度：切り替えの判断はBT709のSDRかBT2020のHDRかで判断させてもらいました。
        /// Luminance = SDR (BT709)? 100 : HDR (BT2020) ? 1000 : を採用するべき。
        /// これを採用しても「rgb2xyz015_w100_b16_bits_lumi__100_700_2200_2.xlsx」の
        /// ファイルと比較して0.02の差しか出なかった。
        /// そのため、色域を基準として指定して使う。
        /// </summary>
        public double Luminance { get; set; } = 100;

        /// <summary>
        /// 計算で使用するビット数（初期値16）
        /// </summary>
        public int BitDepth { get; set; } = 16;
    }
}
