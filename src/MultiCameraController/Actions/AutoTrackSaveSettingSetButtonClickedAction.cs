/*
 * Redux action with no payload, so a handler can react only to its type.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class AutoTrackSaveSettingSetButtonClickedAction : IAction
    {
    }
}
