/*
 * Keeps camera connection information in a string-keyed dictionary. It is created empty, so
 * entries can be added without a null check.
 */
namespace MultiCameraController.Models.States
{
    public class InformationState
    {
        /// <summary>
        /// カメラコネクト情報
        /// </summary>
        public Dictionary<string, CameraInformation> CameraInformationTable { get; set; }
            = new Dictionary<string, CameraInformation>();
    }
}
