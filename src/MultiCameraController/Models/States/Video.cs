/*
 * Describes one stored image entry by camera name and MAC address, with the image (which may be
 * null), a deleted flag and its fetch state.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// カメラのVideo Infomation
    /// サムネイル情報など
    /// </summary>
    public class Video
    {
        public string? CameraName { get; set; }

        public string? MacAddress { get; set; }

        public System.Windows.Media.Imaging.BitmapImage? Image { get; set; }

        public bool IsDeleted { get; set; }

        public FetchState State { get; set; }
    }
}
