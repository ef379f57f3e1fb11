/*
 * Camera information comes back as a flat string-to-string dictionary alongside the success flag.
 */
namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// カメラ情報の取得結果
    /// </summary>
    public interface IInformationResult : ICameraAccessResult
    {
        Dictionary<string, string> RawValues { get; }
    }
}
