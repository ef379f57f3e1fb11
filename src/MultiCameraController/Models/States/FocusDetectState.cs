/*
 * Lists the focus detection modes; Off is the zero value and so the default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// フォーカスの検出モード
    /// </summary>
    public enum FocusDetectState
    {
        Off,
        FaceCatch,
        FaceOnly,
        PeopleCatch,
        PeopleOnly,
        AnimalsCatch,
        AnimalsOnly
    }
}
