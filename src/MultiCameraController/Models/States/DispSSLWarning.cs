namespace MultiCameraController.Models.States
{
    /// <summary>
    /// SSL警告の表示設定
    /// </summary>
    public enum DispSSLWarning
    {
        Enable
    }
}
