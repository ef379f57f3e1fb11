/*
 * Redux middleware that feeds camera lifecycle and image actions into the shared FrameRateRecorder
 * singleton, then passes every action on unchanged. The main-window-loaded action starts the
 * recorder's timer. Restored or added cameras are registered by MAC, and each received image
 * increments that camera's counter.
 */
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Models.Middlewares;

public class FrameRateMiddleware
{
    public static Func<Dispatcher, Dispatcher> CountFrameRate(IStore<State> store)
    {
        return
            next =>
                action =>
                {
                    switch (action)
                    {
                        case MainWindowLoadedAction:
                            FrameRateRecorder.Instance.StartTimer();
                            break;
                        case CameraListRestoredAction cameraListRestored:
                            // Registers every restored camera by MAC, resetting any existing count
                            // for it to zero.
                            cameraListRestored.RestoredVideo.Select(r => r.MacAddress).ToList().ForEach(FrameRateRecorder.Instance.AddHost);
                            break;
                        case CameraAddedAction cameraAdded:
                            FrameRateRecorder.Instance.AddHost(cameraAdded.MacAddress);
                            break;
                        case ImageReceivedAction imageReceived:
                            // CountUp needs the MAC to have been registered by one of the cases
                            // above, because the recorder indexes its dictionary directly.
                            FrameRateRecorder.Instance.CountUp(imageReceived.MacAddress);
                            break;
                    }

                    // The recorder is updated before later middleware and reducers see the action;
                    // no case blocks or alters it.
                    return next(action);
                };
    }
}
