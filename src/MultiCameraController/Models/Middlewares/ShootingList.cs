/*
 * Three shooting mode values; the enum's default value is FullAuto.
 */
namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// カメラの撮影モード(shooting)の値
    /// </summary>
    public enum ShootingList
    {
        FullAuto,
        Manual,
        Scene
    }
}
