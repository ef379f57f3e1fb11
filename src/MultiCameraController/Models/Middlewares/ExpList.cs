/*
 * Four exposure mode values; their declared order fixes each member's underlying integer, 0 to 3.
 */
namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// カメラの露出モード(exp)の値
    /// </summary>
    public enum ExpList
    {
        Auto,
        Manual,
        Av,
        Tv
    }
}
