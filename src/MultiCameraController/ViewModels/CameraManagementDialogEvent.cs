namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// カメラ管理ダイアログのイベント。
    /// </summary>
    public class CameraManagementDialogEvent
    {
    }
}
