/*
 * Two media recording Redux actions sharing IMediaRecordingUpdatedAction: one holds only the MAC
 * address, the other a RecState value with a list that defaults to null.
 */
using MultiCameraController.Models.States;
using Redux;
using System.Collections.Generic;

namespace MultiCameraController.Actions
{
    public class CanMediaRecordingUseStatusUpdatedAction : IMediaRecordingUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
    }

    public class MediaRecordingUseStatusUpdatedAction : IMediaRecordingUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public RecState Value { get; set; }
        public List<RecState> Values { get; set; }
    }
}
