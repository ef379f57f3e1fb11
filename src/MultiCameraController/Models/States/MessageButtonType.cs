namespace MultiCameraController.Models.States
{
    /// <summary>
    /// メッセージのボタン
    /// </summary>
    public enum MessageButtonType
    {
        YesNo
    }
}
