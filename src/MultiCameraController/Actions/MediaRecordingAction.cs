/*
 * Defines the recording messages: start and stop carry no data, so their type is the whole signal,
 * and a command change carries a MediaRecordingCommand.
 */
#nullable enable

using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class StartRecordAction : IAction
    {
        public StartRecordAction() { }
    }

    public class StopRecordAction : IAction
    {
        public StopRecordAction() { }
    }

    public class RecordingCommandChangedAction : IAction
    {
        public MediaRecordingCommand Mode { get; set; }
    }
}
