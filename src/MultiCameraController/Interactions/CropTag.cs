/*
 * Tag string constants that identify the first and second crop frame elements.
 */
namespace MultiCameraController.Interactions
{
    /// <summary>
    /// 映像上のクロップ枠の要素に付けるTag(ドラッグ開始位置がクロップ枠の上かを調べるのに使う)
    /// </summary>
    public static class CropTag
    {
        public const string Crop1 = "Crop1";

        public const string Crop2 = "Crop2";
    }
}
