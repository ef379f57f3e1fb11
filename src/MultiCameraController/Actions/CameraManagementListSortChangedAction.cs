/*
 * Action carrying the new sort settings, starting as a fresh ListSortInfomation rather than null.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class CameraManagementListSortChangedAction : IAction
    {
        public ListSortInfomation ListSortInfomation { get; set; } = new();
    }
}
