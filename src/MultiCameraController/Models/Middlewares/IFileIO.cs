/*
 * Saves and loads the camera list, the application config and the user config as JSON at locations
 * the implementation chooses. An ImportExportConfig is exported to, or imported from, a path the
 * caller supplies.
 */
namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// 設定ファイルの保存・読込
    /// </summary>
    public interface IFileIO
    {
        void SaveCameraListToJson(CameraList cameraList);

        void SaveApplicationConfigToJson(ApplicationConfig appConfig);

        void SaveUserConfigToJson(UserConfig userConfig);

        void ExportConfigToJson(string outputPath, ImportExportConfig config);

        CameraList LoadCameraListFromJson();

        ApplicationConfig LoadApplicationConfigFromJson();

        UserConfig LoadUserConfigFromJson();

        ImportExportConfig LoadImportFileFromJson(string inputFilePath);
    }
}
