/*
 * Root of the application state. It groups application, video, camera information, detection
 * metadata, auto-track and auto-loop sections. Every section is created when State is constructed,
 * so a new State has no null section.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// Stateの定義クラス
    /// </summary>
    public class State
    {
        public ApplicationState ApplicationState { get; set; } = new ApplicationState();

        public VideoState VideoState { get; set; } = new VideoState();

        public InformationState InformationState { get; set; } = new InformationState();

        public MetaDataState MetaDataState { get; set; } = new MetaDataState();

        public AutoTrackConfigState AutoTrackConfigState { get; set; } = new AutoTrackConfigState();

        public AutoTrackInfoState AutoTrackInfoState { get; set; } = new AutoTrackInfoState();

        public AutoLoopConfigState AutoLoopConfigState { get; set; } = new AutoLoopConfigState();

        public AutoLoopInfoState AutoLoopInfoState { get; set; } = new AutoLoopInfoState();
    }
}
