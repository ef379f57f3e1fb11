/*
 * Holds an integer whose bindable Value is clamped to Min and Max, while RawValue keeps the last
 * value assigned. Changing Min or Max reapplies RawValue, so a value clamped earlier comes back
 * once the range widens.
 */
namespace MultiCameraController.Models.States
{
    public class RangeLimitedInt
    {
        private int _value;

        private int _maxValue;

        private int _minValue;

        /// <summary>
        /// 最大値
        /// </summary>
        public int Max
        {
            get => _maxValue;
            set
            {
                _maxValue = value;

                Value = RawValue;
            }
        }

        /// <summary>
        /// 最小値
        /// </summary>
        public int Min
        {
            get => _minValue;
            set
            {
                _minValue = value;

                Value = RawValue;
            }
        }

        /// <summary>
        /// 実際の取得値
        /// </summary>
        public int RawValue { get; private set; }

        /// <summary>
        /// バインドで使用する丸めた値
        /// </summary>
        public int Value
        {
            get => _value;
            // Max is checked before Min, so if Min exceeds Max, a value above Max gets Max.
            // Example: with Min -10 and Max 50, assigning 60 stores RawValue 60 and Value 50.
            // Raising Max to 70 then gives Value 60.
            set
            {
                RawValue = value;
                if (value > Max)
                {
                    value = Max;
                }
                else if (value < Min)
                {
                    value = Min;
                }

                _value = value;
            }
        }
    }
}
