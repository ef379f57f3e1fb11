/*
 * Holds the plain result objects that camera middleware operations hand back: success flags,
 * connection outcome, fetched state with control availability, pan/tilt/zoom base values,
 * model-specific exposure tables and images. The types sharing ICameraAccessResult all expose
 * IsSuccess, so callers can check the outcome of any access uniformly. ConnectResult is read-only
 * once constructed, while the others keep public setters.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using static MultiCameraController.Models.Middlewares.HttpCommunication;
using MultiCameraController.Models.States;

namespace MultiCameraController.Models.Middlewares
{
    public partial class CameraMiddleware
    {
    }

    public class OpenResult
    {
        public FetchResult FetchResult { get; set; }
        public bool IsControlEnabled { get; set; }
    }

    public class ModelSpecificResult : ICameraAccessResult
    {
        /// <summary>
        /// Only IsSuccess is set here, so both lookup collections stay null until a caller assigns
        /// them.
        /// </summary>
        public ModelSpecificResult(bool isSuccess)
        {
            IsSuccess = isSuccess;
        }

        public bool IsSuccess { get; set; }
        /// <summary>
        /// Keyed by an integer diaphragm value; despite the name it is a dictionary, not a list.
        /// </summary>
        public Dictionary<int, Exposure.FnoNdPair> DiaphragmToFnoNdCombinationList { get; set; }
        public List<Exposure.ShootingMode> ShootingModeList { get; set; }
    }

    public class GetCameraStateResult
    {
        public GetCameraStateResult(CameraState cameraState, bool isControlEnabled)
        {
            CameraState = cameraState;
            IsControlEnabled = isControlEnabled;
        }

        public CameraState CameraState { get; set; }
        public bool IsControlEnabled { get; set; }
    }

    public class PtzPositionBase
    {
        /// <summary>
        /// The three base values are kept as raw strings with no parsing or validation.
        /// </summary>
        public PtzPositionBase(string panBase, string tiltBase, string zoomBase)
        {
            PanBase = panBase;
            TiltBase = tiltBase;
            ZoomBase = zoomBase;
        }

        public string PanBase { get; set; }
        public string TiltBase { get; set; }
        public string ZoomBase { get; set; }
    }

    public class ConnectResult : ICameraAccessResult
    {
        /// <summary>
        /// Every property is get-only, so these four values cannot change after construction.
        /// </summary>
        public ConnectResult(bool isSuccess, CameraProtocol protocol, ConnectError error, bool isSupportFocusGuide)
        {
            IsSuccess = isSuccess;
            Protocol = protocol;
            ConnectError = error;
            IsSupportFocusGuide = isSupportFocusGuide;
        }

        public bool IsSuccess { get; }
        public CameraProtocol Protocol { get; }
        public ConnectError ConnectError { get; }
        public bool IsSupportFocusGuide { get; }
    }

    public class ControlResult : ICameraAccessResult
    {
        public bool IsSuccess { get; set; }
    }

    public class ImageResult : ICameraAccessResult
    {
        public bool IsSuccess { get; set; }
        /// <summary>
        /// Stays null until assigned.
        /// </summary>
        public BitmapImage Image { get; set; }
    }
}
