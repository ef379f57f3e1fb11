/*
 * Adds a string-keyed dictionary of DestinationPixel entries, produced by the coordinate
 * conversion, to the success flag.
 */
namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// 映像座標からパン/チルト座標への変換結果
    /// </summary>
    public interface IConvertResult : ICameraAccessResult
    {
        Dictionary<string, DestinationPixel> PixelList { get; }
    }
}
