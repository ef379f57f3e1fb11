/*
 * Redux middleware that opens a camera's web pages through the injected process launcher when a
 * link-clicked action arrives. For each of three action types it finds the camera by MAC in the
 * current store state. It builds a URL from the camera's SSL flag, host name and port, adds a path
 * where needed, and starts it. The action is then forwarded.
 */
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Models.Middlewares;

public class GeneralMiddleware
{
    /// <summary>
    /// Injected launcher; its StartProcess receives the built URL.
    /// </summary>
    private IExecuteProcess _executeProcess;

    public GeneralMiddleware(IExecuteProcess executeProcess)
    {
        _executeProcess = executeProcess;
    }
    
    public Func<Dispatcher, Dispatcher> OpenSettingPageLinkMiddleware(IStore<State> store)
    {
        return
            next =>
                action =>
                {
                    if (action is SettingPageLinkClickedAction command)
                    {
                        // Single throws if no camera, or more than one, has the action's MAC, and
                        // the exception escapes before next is called.
                        var cameraInfo = store.GetState().ApplicationState.CameraList.Entity.Single(l => l.MacAddress == command.MacAddress);
                        var prefix     = cameraInfo.IsSsl ? "https://" : "http://";
                        var address    = prefix + cameraInfo.HostName + ":" + cameraInfo.PortNo;
                        _executeProcess.StartProcess(address);
                    }
                    if (action is AutoTrackingSettingPageLinkClickedAction trackCommand)
                    {
                        var cameraInfo = store.GetState().ApplicationState.CameraList.Entity.Single(l => l.MacAddress == trackCommand.MacAddress);
                        var prefix     = cameraInfo.IsSsl ? "https://" : "http://";
                        // Same base URL as the setting page, with the add-on path appended.
                        var address    = prefix + cameraInfo.HostName + ":" + cameraInfo.PortNo + "/addon/Auto_Tracking_RA-AT001";
                        _executeProcess.StartProcess(address);
                    }
                    if (action is AutoLoopSettingPageLinkClickedAction alsp)
                    {
                        var cameraInfo = store.GetState().ApplicationState.CameraList.Entity.Single(l => l.MacAddress == alsp.MacAddress);
                        var prefix     = cameraInfo.IsSsl ? "https://" : "http://";
                        var address    = prefix + cameraInfo.HostName + ":" + cameraInfo.PortNo + "/addon/Auto_Loop_RA-AL001/index.html";
                        _executeProcess.StartProcess(address);
                    }

                    // Every action, matched or not, reaches the next dispatcher after any page has
                    // been opened.
                    return next(action);
                };
    }
}
