/*
 * Builds the full-box outline and one set of corner brackets for a focus box; the base constructor
 * calls both overrides once and keeps the resulting geometry.
 */
using Prism.Mvvm;
using System.Collections.Generic;
using System.Windows;

namespace MultiCameraController.ViewModels
{
    public class FocusFigureLineSingle : FocusFigureLine
    {
        public FocusFigureLineSingle(int left, int top, int width, int height) : base(left, top, width, height) { }
        public FocusFigureLineSingle(FocusFigure figure) : base(figure.Left, figure.Top, figure.Width, figure.Height) { }



        // Rect座標を返す
        protected override List<(double, double)> GetRectanglePosList
        (
            double left0,
            double left1,
            double left3,
            double left4,
            double top0,
            double top1,
            double top3,
            double top4,
            double thickness
        )
        {
            // Closed outline through the four corners, repeating top-left at the end because the
            // base leaves figures open.
            return new List<(double, double)>
            {
                (left0, top0),

                // 左
                (left0, top4),
                (left4, top4),

                // 下
                (left4, top0),
                (left0, top0),

            };
        }


        // Line座標を返す
        protected override List<(double, double, double, double)> GetLinePosList
        (
            double left0,
            double left1,
            double left3,
            double left4,
            double top0,
            double top1,
            double top3,
            double top4,
            double thickness
        )
        {
            // 座標を設定する
            var half = thickness / 2;
            // Eight segments, two per corner, run from each corner to the nearest quarter marks,
            // shifted inward by half the thickness so the stroke stays inside the box. With
            // thickness 1 on a 100 by 80 box, the bottom-right vertical arm runs from (99.5, 60)
            // to (99.5, 80).
            return new List<(double, double, double, double)>
            {
                (left0, top0 + half, left1, top0 + half), //---
                (left3, top0 + half, left4, top0 + half), //---
                (left0 + half, top0, left0 + half, top1), //|
                (left0 + half, top3, left0 + half, top4), //|
                (left4 - half, top0, left4 - half, top1), //|
                (left4 - half, top3, left4 - half, top4), //|
                (left0, top4 - half, left1, top4 - half), //---
                (left3, top4 - half, left4, top4 - half), //---
            };
        }
    }
}
