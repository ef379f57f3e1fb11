namespace MultiCameraController.Models.States
{
    /// <summary>
    /// FocusDetectFaceaeState のオン/オフ
    /// </summary>
    public enum FocusDetectFaceaeState
    {
        Off,
        On
    }
}
