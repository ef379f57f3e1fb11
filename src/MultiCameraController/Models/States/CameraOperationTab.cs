/*
 * Tabs of the camera operation area; PTZF is the only one defined.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// カメラ操作エリアのタブ
    /// </summary>
    public enum CameraOperationTab
    {
        PTZF
    }
}
