/*
 * Redux action that carries the newly selected image layout as an ImageDisplayType value.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 映像レイアウトの変更
    /// </summary>
    public class LayoutChangedAction : IAction
    {
        public ImageDisplayType DisplayType { get; set; }
    }
}
