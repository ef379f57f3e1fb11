/*
 * Marker action with no data; its type alone signals the popup click.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class FaceCatchAFChangedPopupClickedAction : IAction
    {
       
    }
}
