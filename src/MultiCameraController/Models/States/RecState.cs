namespace MultiCameraController.Models.States
{
    /// <summary>
    /// RecState のオン/オフ
    /// </summary>
    public enum RecState
    {
        Off,
        On
    }
}
