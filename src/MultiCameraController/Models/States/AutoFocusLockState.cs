namespace MultiCameraController.Models.States
{
    /// <summary>
    /// AutoFocusLockState のオン/オフ
    /// </summary>
    public enum AutoFocusLockState
    {
        Off,
        On
    }
}
