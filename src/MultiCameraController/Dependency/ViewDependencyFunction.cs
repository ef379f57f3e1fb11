/*
 * Functions used by the dependency table. Each value is a rule target, a condition source, or
 * both. GetValue reads a camera value only for the functions used as sources.
 */
namespace MultiCameraController.Dependency
{
    /// <summary>
    /// 使用可否をカメラ情報から判定する機能
    /// </summary>
    public enum ViewDependencyFunction
    {
        PTControl,
        ZoomControl,
        Focus,
        OneShotAF,
        TouchFocus,
        FocusGuide,
        FocusTarget,
        Exposure,
        ExposureCompensation,
        IrisMode,
        Iris,
        ShutterSpeed,
        Gain,
        Iso,
        NDFilter,
        WhiteBalance,
        WhiteBalanceCC,
        ColorTemperature,
        ColorTemperature_CC,
        AssignButton,
        Standby
    }
}
