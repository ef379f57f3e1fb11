/*
 * Adds the run status of an import to the settings inherited from ImportExportConfig.
 */
using MultiCameraController.Models.Middlewares;

namespace MultiCameraController.Models.States
{
    public class ImportConfig : ImportExportConfig
    {
        /// <summary>
        /// ImportConfigの実行状態
        /// </summary>
        public ImportStatus Status { get; set; }
    }
}
