/*
 * Starts an external process from a single uri string.
 */
namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// プロセスの実行
    /// </summary>
    public interface IExecuteProcess
    {
        void StartProcess(string uri);
    }
}
