/*
 * Nested in the partial Webview class; tells which kind of thumbnail, Preset or Trace, is meant.
 */
namespace MultiCameraController.Models.Middlewares
{
    public partial class Webview
    {
        /// <summary>
        /// サムネイルの種類
        /// </summary>
        public enum ThumbnailType
        {
            Preset,
            Trace
        }
    }
}
