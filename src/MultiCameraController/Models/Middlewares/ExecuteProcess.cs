/*
 * Opens a URI or file path through the operating system shell, using one shared instance that the
 * private constructor keeps from being duplicated.
 */
using System.Diagnostics;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// プロセスの実行
    /// </summary>
    public class ExecuteProcess : IExecuteProcess
    {
        #region Singleton
        public static ExecuteProcess Instance { get; } = new ExecuteProcess();
        private ExecuteProcess() { }
        #endregion

        /// <summary>
        /// プロセスの実行
        /// </summary>
        /// <param name="uri">実行したいURI</param>
        public void StartProcess(string uri)
        {
            var startInfo = new ProcessStartInfo(uri)
            {
                UseShellExecute = true
            };

            // The returned process handle is disposed at once; the launched program keeps running
            // and its exit is never awaited.
            using (Process.Start(startInfo))
            {
            }
        }

    }
}
