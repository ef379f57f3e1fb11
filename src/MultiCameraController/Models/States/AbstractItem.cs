/*
 * Keys for the settings panel items: pan, tilt, zoom and focus with their limits; exposure items
 * such as iris, shutter and gain; and image tuning items for sharpness, black master, black gamma,
 * knee and white balance gains. Members number from 0 in declared order, so inserting one shifts
 * all later values.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 設定パネルで扱う抽象項目
    /// </summary>
    public enum AbstractItem
    {
        PanKey,
        MinimumPanKey,
        MaximumPanKey,
        TiltKey,
        MinimumTiltKey,
        MaximumTiltKey,
        ZoomKey,
        MinimumZoomKey,
        MaximumZoomKey,
        FocusKey,
        MinimumFocusSpeedKey,
        MaximumFocusSpeedKey,
        IrisKey,
        IrisOptionsKey,
        ShutterSpeedKey,
        ShutterSpeedOptionsKey,
        GainKey,
        MinimumGainKey,
        MaximumGainKey,
        WhiteBalanceRBGainKey,
        SharpnessLevelKey,
        SharpnessLimitKey,
        BlackMasterPedestalKey,
        BlackMasterBlackRedKey,
        BlackMasterBlackBlueKey,
        BlackGammaLebelKey,
        BlackGammaRangeKey,
        BlackGammaPointKey,
        KneeSlopeKey,
        KneePointKey,
        KneeSaturationKey,
        WhiteBalanceRGainKey,
        WhiteBalanceGGainKey,
        WhiteBalanceBGainKey
    }
}
