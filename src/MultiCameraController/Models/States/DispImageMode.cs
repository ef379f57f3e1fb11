/*
 * Image display modes with explicit values 0 to 2, so reordering the members keeps their numbers.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// カラーマッチング画面の画像の表示モード
    /// </summary>
    public enum DispImageMode
    {
        Reference = 0,
        Target = 1,
        All = 2
    }
}
