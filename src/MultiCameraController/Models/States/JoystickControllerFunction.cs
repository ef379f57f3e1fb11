namespace MultiCameraController.Models.States
{
    /// <summary>
    /// ジョイスティックのボタンに割り当てる操作
    /// </summary>
    public enum JoystickControllerFunction
    {
    }
}
