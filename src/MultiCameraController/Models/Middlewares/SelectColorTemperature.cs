/*
 * Only one white point, D65, is defined, so it is also the default value.
 */
namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// 色温度(白点)
    /// </summary>
    public enum SelectColorTemperature
    {
        D65
    }
}
