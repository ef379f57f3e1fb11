namespace MultiCameraController.Models.States
{
    /// <summary>
    /// InfraredState のオン/オフ
    /// </summary>
    public enum InfraredState
    {
        Off,
        On
    }
}
