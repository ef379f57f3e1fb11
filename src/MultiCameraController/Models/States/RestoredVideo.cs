/*
 * Identifies a restored saved image by camera MAC address and camera name, either of which may be
 * null.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 保存された静止画情報を復元したときのクラス
    /// </summary>
    public class RestoredVideo
    {
        public string? MacAddress { get; set; }

        public string? CameraName { get; set; }
    }
}
