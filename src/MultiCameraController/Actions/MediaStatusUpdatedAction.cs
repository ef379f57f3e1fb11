using MultiCameraController.Models.States;
using Redux;
using System.Collections.Generic;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// media/status更新アクション
    /// </summary>
    public class MediaStatusUpdatedAction : IMediaStatusUpdatedAction, IAction
    {
        /// <summary>
        /// media/statusの更新アクション
        /// </summary>
        /// <param name="mac">macアドレス</param>
        /// <param name="statusList">media/statusの情報</param>
        public MediaStatusUpdatedAction(string mac, Dictionary<int, MediaStatus> statusList)
        {
            // The properties have private setters, so this constructor is the only place either
            // one is ever assigned.
            MacAddress = mac;
            // The dictionary is stored as given, not copied, so later changes made by the caller
            // show through here.
            MediaStatusList = statusList;
        }
        /// <summary>
        /// macアドレス
        /// </summary>
        public string MacAddress { get; private set; }
        
        /// <summary>
        /// media/statusの情報
        /// </summary>
        public Dictionary<int, MediaStatus> MediaStatusList { get; private set; }
    }

    /// <summary>
    /// media/remainingtime更新アクション
    /// </summary>
    public class MediaRemainingTimeUpdatedAction : IMediaStatusUpdatedAction, IAction
    {
        /// <summary>
        /// media/remainingtime更新アクション
        /// </summary>
        /// <param name="mac">macアドレス</param>
        /// <param name="remainingTimeList">media/remainingtimeの情報</param>
        public MediaRemainingTimeUpdatedAction(string mac, IReadOnlyDictionary<int, int> remainingTimeList)
        {
            MacAddress = mac;
            // The property is typed read-only, but the caller's dictionary is kept by reference
            // and can still change underneath.
            RemainingTimeList = remainingTimeList;
        }
        /// <summary>
        /// macアドレス
        /// </summary>
        public string MacAddress { get; private set; }

        /// <summary>
        /// media/remainingtimeの情報
        /// </summary>
        public IReadOnlyDictionary<int, int> RemainingTimeList { get; private set; }
    }

    /// <summary>
    /// media/recording/status更新アクション
    /// </summary>
    public class MediaRecordingStatusUpdatedAction : IAction
    {
        /// <summary>
        /// media/recording/status更新アクション
        /// </summary>
        /// <param name="mac">macアドレス</param>
        /// <param name="recordingStatus">media/recording/statusの情報</param>
        public MediaRecordingStatusUpdatedAction(string mac, MediaRecordingStatus recordingStatus)
        {
            // Both arguments are stored as passed, and a null for either is kept as is.
            MacAddress = mac;
            RecordingStatus = recordingStatus;
        }
        /// <summary>
        /// macアドレス
        /// </summary>
        public string MacAddress { get; private set; }

        /// <summary>
        /// media/recording/statusの情報
        /// </summary>
        public MediaRecordingStatus RecordingStatus { get; private set; }
    }
}
