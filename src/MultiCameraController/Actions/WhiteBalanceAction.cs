/*
 * Defines the white-balance messages: one per R, G and B gain, a combined R and B gain change,
 * mode and one-shot messages that both carry a WhiteBalanceMode, plus color temperature, CC value
 * and AWB lock.
 */
#nullable enable

using MultiCameraController.Models.States;
using Redux;


namespace MultiCameraController.Actions
{
    public class WBColorMatrixWhiteBalanceRGainChangedAction : IAction
    {
        public int WhiteBalanceRGainValue { get; set; }
    }

    public class WBColorMatrixWhiteBalanceGGainChangedAction : IAction
    {
        public int WhiteBalanceGGainValue { get; set; }
    }

    public class WBColorMatrixWhiteBalanceBGainChangedAction : IAction
    {
        public int WhiteBalanceBGainValue { get; set; }
    }

    public class WhiteBalanceModeChangedAction : IAction
    {
        public WhiteBalanceMode Mode { get; set; }
    }

    public class OneshotWhiteBalanceButtonClickedAction : IAction
    {
        public WhiteBalanceMode Mode { get; set; }
    }

    public class ColorTemperatureChangedAction : IAction
    {
        public int Value { get; set; }
    }

    /// <summary>
    /// Carries the R and B gains in one message, so a handler receives both values at once instead
    /// of through two separate gain actions.
    /// </summary>
    public class WhiteBalanceRBGainChangedAction : IAction
    {
        public int RGainValue { get; set; }
        public int BGainValue { get; set; }
    }

    public class WhiteBalanceCCChangedAction : IAction
    {
        public int Value { get; set; }
    }

    public class AWBLockChangedAction : IAction
    {
        /// <summary>
        /// AWBLock is qualified with the WhiteBalance state class here.
        /// </summary>
        public Models.States.WhiteBalance.AWBLock Value { get; set; }
    }
}
