/*
 * Four scene mode values; members take integers 0 to 3 in declared order.
 */
namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// カメラのシーンモード(scene)の値
    /// </summary>
    public enum SceneList
    {
        Portrait,
        Sports,
        LowLight,
        SpotLight
    }
}
