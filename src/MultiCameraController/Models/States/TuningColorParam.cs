namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 微調整スライダー(L*、a*、b*)のモデル
    /// スライダーの割合(%)1つ分に当たる値をオフセットとして持つ
    /// </summary>
    public class TuningColorParam
    {
        /// <summary>
        /// 0から最大値までの調整値(L*)
        /// </summary>
        /// <param name="max">最大値</param>
        /// <param name="offset">0から最大値までの割合の幅</param>
        public TuningColorParam(double max, double offset)
        {
            MaxValue = max;
            MinValue = 0;
            PlusOffset = (MaxValue - MinValue) / offset;
            MinusOffset = PlusOffset;
        }

        /// <summary>
        /// 最小値(負)から最大値(正)までの調整値(a*、b*)
        /// </summary>
        /// <param name="max">最大値</param>
        /// <param name="min">最小値</param>
        /// <param name="offset">最小値から最大値までの割合の幅(0から各端まではその半分)</param>
        public TuningColorParam(double max, double min, double offset)
        {
            MaxValue = max;
            MinValue = min;
            PlusOffset = MaxValue / (offset / 2);
            MinusOffset = MinValue / (offset / 2);
        }

        /// <summary>
        /// 現在の値
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// 最小値
        /// </summary>
        public double MinValue { get; }

        /// <summary>
        /// 最大値
        /// </summary>
        public double MaxValue { get; }

        /// <summary>
        /// 正の側の割合1つ分の値
        /// </summary>
        public double PlusOffset { get; }

        /// <summary>
        /// 負の側の割合1つ分の値
        /// </summary>
        public double MinusOffset { get; }
    }
}
