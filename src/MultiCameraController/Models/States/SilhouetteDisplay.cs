namespace MultiCameraController.Models.States
{
    /// <summary>
    /// SilhouetteDisplay のオン/オフ
    /// </summary>
    public enum SilhouetteDisplay
    {
        Off,
        On
    }
}
