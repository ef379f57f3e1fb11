/*
 * Holds the data for a settings import or export: camera list, user config and application config.
 * Each section comes with a presence flag, and further flags mark key assignments, joystick key
 * assignments and PT direction.
 */
namespace MultiCameraController.Models.Middlewares;

public class ImportExportConfig
{
    public CameraList CameraList { get; set; } = new();

    public bool ExistCameraList { get; set; }

    public UserConfig UserConfig { get; set; } = new();

    public bool ExistUserConfig { get; set; }

    public bool ExistKeyAssignment { get; set; }

    public bool ExistJoystickKeyAssignment { get; set; }

    public bool ExistPTDirection { get; set; }

    public ApplicationConfig ApplicationConfig { get; set; } = new();

    public bool ExistApplicationConfig { get; set; }
}
