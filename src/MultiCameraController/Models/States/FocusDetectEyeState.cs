namespace MultiCameraController.Models.States
{
    /// <summary>
    /// FocusDetectEyeState のオン/オフ
    /// </summary>
    public enum FocusDetectEyeState
    {
        Off,
        On
    }
}
