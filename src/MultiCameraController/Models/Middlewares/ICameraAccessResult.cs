/*
 * The base result contract: every camera access reports at least whether it succeeded.
 */
namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// カメラへのアクセス結果
    /// </summary>
    public interface ICameraAccessResult
    {
        bool IsSuccess { get; }
    }
}
