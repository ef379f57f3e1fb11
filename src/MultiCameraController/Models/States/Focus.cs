/*
 * Holds the focus Mode, which defaults to Auto, and a minimum and maximum speed that the class
 * never checks against each other.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// フォーカス情報
    /// </summary>
    public class Focus
    {
        /// <summary>
        /// フォーカスモード
        /// </summary>
        public enum Mode
        {
            Auto,
            Manual
        }

        public Mode FocusMode { get; set; }

        public int SpeedMinValue { get; set; }

        public int SpeedMaxValue { get; set; }
    }
}
