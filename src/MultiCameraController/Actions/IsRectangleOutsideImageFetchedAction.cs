/*
 * Carries one RectangleOutOfImage value; although the property name reads like a bool, its type is
 * RectangleOutOfImage.
 */
#nullable enable
using MultiCameraController.Models.States;
using Redux;


namespace MultiCameraController.Actions
{
    /// <summary>
    /// チャートの長方形の位置がスクリーンイメージ外に出ていないかを取得する
    /// </summary>
    public class IsRectangleOutsideImageFetchedAction : IAction
    {
        public RectangleOutOfImage IsRectangleOutsideImage { get; set; }
    }
}
