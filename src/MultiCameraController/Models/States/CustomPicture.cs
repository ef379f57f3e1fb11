/*
 * Custom picture rows with the current selection held as an int; the row list starts empty, not
 * null.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// カスタムピクチャー情報
    /// </summary>
    public class CustomPicture
    {
        public List<CustomPictureRow> CustomPictureList { get; set; } = new List<CustomPictureRow>();

        public int CurrentCustomPictureValue { get; set; }
    }
}
