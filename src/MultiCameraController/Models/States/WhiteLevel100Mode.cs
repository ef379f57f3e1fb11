namespace MultiCameraController.Models.States
{
    /// <summary>
    /// WhiteLevel100Mode のオン/オフ
    /// </summary>
    public enum WhiteLevel100Mode
    {
        Off,
        On
    }
}
