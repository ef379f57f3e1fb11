/*
 * Computes the new on-screen rectangle of a monitored camera view when the user drags an edge or
 * corner, or pinches on a touch panel. Every size change keeps the source aspect ratio and grows
 * or shrinks about the source center. ToDragRect and ToScaleRect turn the input into a target
 * width, then clamp it between rectMinWidth and the smaller of rectMaxWidth and the widest size
 * that fits the canvas. Drag results that leave the canvas go through RectExpandOutside, which
 * picks edge-specific sizes from the helper region. Both paths finish with RectMoveInside, which
 * shifts the rectangle back onto the canvas. The class keeps no state.
 */
using System;
using System.Linq;
using System.Windows;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// ドラッグによってMonitoredCameraに加わる変更計算
    /// </summary>
    public static class MonitoredCameraDragSizeChange
    {
        /// <summary>
        /// ドラッグ操作に応じて変更後の矩形への変更します
        /// </summary>
        /// <param name="sourceRect"></param>
        /// <param name="currentDirection"></param>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        /// <param name="maxWidth"></param>
        /// <param name="maxHeight"></param>
        /// <param name="rectMinWidth"></param>
        /// <param name="rectMaxWidth"></param>
        /// <returns></returns>
        public static Rect ToDragRect(Rect sourceRect,
                                Models.States.DragStartDirection currentDirection,
                                double dx,double dy,
                                double maxWidth, double maxHeight,
                                double rectMinWidth, double rectMaxWidth)
        {
            // 最大矩形
            Rect canvasMax = new(0, 0, maxWidth, maxHeight);

            // 変更方向に応じて大きさの変更をするなら、変更後の大きさを求める
            Rect dragSizeRect = default;
            // Single-edge directions resize about the center, so an edge dragged by dx changes the
            // width by 2*dx (see RectSizeChangeByDx). A direction with no case leaves dragSizeRect
            // at default with zero width, and the minimum-width step below then replaces it when
            // rectMinWidth is positive.
            switch (currentDirection)
            {
                case Models.States.DragStartDirection.Left:
                    // Moving the left edge toward negative x should grow the view, so dx is
                    // negated; e.g. dx = -10 on a 160x90 source gives width 180.
                    dragSizeRect = RectSizeChangeByDx(sourceRect, -dx);
                    break;
                case Models.States.DragStartDirection.Right:
                    dragSizeRect = RectSizeChangeByDx(sourceRect, dx);
                    break;
                case Models.States.DragStartDirection.Top:
                    // Top edge: dy is negated the same way; e.g. dy = -5 on a 160x90 source gives
                    // height 100 and width about 177.8.
                    dragSizeRect = RectSizeChangeByDy(sourceRect, -dy);
                    break;
                case Models.States.DragStartDirection.Bottom:
                    dragSizeRect = RectSizeChangeByDy(sourceRect, dy);
                    break;
                case Models.States.DragStartDirection.TopLeft:
                    {
                        // Corner drags build one candidate per axis and keep the wider one, so the
                        // axis asking for more growth wins. E.g. on 160x90 with dx = -10 and dy =
                        // -10, the x candidate is 180 wide and the y candidate is 195.6 wide
                        // (height 110), so the y candidate is used.
                        var dx_Rect = RectSizeChangeByDx(sourceRect, -dx);
                        var dy_Rect = RectSizeChangeByDy(sourceRect, -dy);
                        dragSizeRect = ChooseLongWidth(dx_Rect, dy_Rect);
                    }
                    break;
                case Models.States.DragStartDirection.TopRight:
                    {
                        var dx_Rect = RectSizeChangeByDx(sourceRect, dx);
                        var dy_Rect = RectSizeChangeByDy(sourceRect, -dy);
                        dragSizeRect = ChooseLongWidth(dx_Rect, dy_Rect);
                    }
                    break;
                case Models.States.DragStartDirection.BottomLeft:
                    {
                        var dx_Rect = RectSizeChangeByDx(sourceRect, -dx);
                        var dy_Rect = RectSizeChangeByDy(sourceRect, dy);
                        dragSizeRect = ChooseLongWidth(dx_Rect, dy_Rect);
                    }
                    break;
                case Models.States.DragStartDirection.BottomRight:
                    {
                        var dx_Rect = RectSizeChangeByDx(sourceRect, dx);
                        var dy_Rect = RectSizeChangeByDy(sourceRect, dy);
                        dragSizeRect = ChooseLongWidth(dx_Rect, dy_Rect);
                    }
                    break;
            }

            // 幅が最小を越える場合最小に変更
            var minWidthRect = RectSizeChangeToWidth(sourceRect, rectMinWidth);
            // Lower bound: dragSizeRect is kept unless it is narrower than rectMinWidth. Both
            // candidates share the source center, so the tie rule in ChooseLongWidth does not move
            // anything.
            dragSizeRect = ChooseLongWidth(dragSizeRect, minWidthRect);

            // 幅が最大を越える場合最大に変更
            var maxWidthRect = RectSizeChangeToWidth(sourceRect, rectMaxWidth);
            // CanvasMaxWidth gives the widest aspect-preserving width that fits both canvas
            // dimensions; only the size is bounded here, not the position.
            var over1WidthRect = RectSizeChangeToWidth(sourceRect, CanvasMaxWidth(sourceRect, canvasMax));

            // maxWidthRect becomes the tighter of the two upper bounds. It is also passed to
            // RectExpandOutside, so the edge-specific results there obey the same cap.
            maxWidthRect = ChooseShortWidth(maxWidthRect, over1WidthRect);

            // The upper bound is applied after the lower bound, so when rectMinWidth exceeds the
            // cap, the cap wins.
            dragSizeRect = ChooseShortWidth(dragSizeRect, maxWidthRect);

            // キャンバスにおさまっているか
            if (!canvasMax.Contains(dragSizeRect))
            {
                // Rect.Contains includes the edges, so a rectangle touching a canvas border is
                // returned unchanged; only one that crosses a side is reworked.
                dragSizeRect =
                    RectExpandOutside(sourceRect, currentDirection,
                                        dx, dy, dragSizeRect, canvasMax, maxWidthRect);
            }

            return dragSizeRect;
        }

        /// <summary>
        /// タッチパネルのマルチタッチでのスケール発生したときのスケールに応じて
        /// 変更後の矩形に変更してかえします
        /// </summary>
        /// <param name="sourceRect"></param>
        /// <param name="scale"></param>
        /// <param name="maxWidth"></param>
        /// <param name="maxHeight"></param>
        /// <param name="rectMinWidth"></param>
        /// <param name="rectMaxWidth"></param>
        /// <returns></returns>
        public static Rect ToScaleRect(Rect sourceRect, double scale,
                                            double maxWidth, double maxHeight,
                                            double rectMinWidth, double rectMaxWidth)
        {
            var canvasMax = new Rect(0, 0, maxWidth, maxHeight);

            // The target width is rectMaxWidth divided by the pinch scale, not the source width
            // times it, so the result depends only on the absolute scale. E.g. 1920 with scale 2
            // gives width 960. With a positive rectMaxWidth, scale 0 gives an infinite width that
            // the maximum clamp below replaces. A negative scale gives a negative width, which
            // RectSizeChangeToWidth clamps to 0 and the minimum clamp then raises.
            var zoomRect = rectMaxWidth / scale;

            var scaleRectZoom = RectSizeChangeToWidth(sourceRect, zoomRect);

            // 幅が最小を越える場合最小に変更
            var minWidthRect = RectSizeChangeToWidth(sourceRect, rectMinWidth);
            // Same minimum and maximum clamps as ToDragRect, in the same order, so the cap again
            // wins over rectMinWidth.
            scaleRectZoom = ChooseLongWidth(scaleRectZoom, minWidthRect);

            // 幅が最大を越える場合最大に変更
            var maxWidthRect = RectSizeChangeToWidth(sourceRect, rectMaxWidth);
            var over1WidthRect = RectSizeChangeToWidth(sourceRect, CanvasMaxWidth(sourceRect, canvasMax));

            maxWidthRect = ChooseShortWidth(maxWidthRect, over1WidthRect);

            scaleRectZoom = ChooseShortWidth(scaleRectZoom, maxWidthRect);

            // The clamps above already keep width and height within the canvas, so the pinch
            // result is only shifted into place and never resized again.
            var scaleRect = RectMoveInside(canvasMax, scaleRectZoom);


            return scaleRect;
        }

        /// <summary>
        /// 大きい幅の矩形を選択
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        /// <returns></returns>
        private static Rect ChooseLongWidth(Rect r1, Rect r2)
        {
            // Compares width only. Rectangles built by this class share the source aspect ratio,
            // so the wider one is also the taller. A tie returns r1.
            Rect lwRect;
            if (r1.Width < r2.Width)
            {
                lwRect = r2;
            }
            else
            {
                lwRect = r1;
            }
            return lwRect;
        }

        /// <summary>
        /// 小さい幅の矩形を選択
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        /// <returns></returns>
        private static Rect ChooseShortWidth(Rect r1, Rect r2)
        {
            // A tie returns r2, the opposite of ChooseLongWidth, so callers passing equal-width
            // candidates get the second argument.
            if (r1.Width < r2.Width)
            {
                return r1;
            }
            else
            {
                return r2;
            }
        }

        /// <summary>
        /// 高さで幅を求める
        /// </summary>
        /// <param name="sourceRect"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private static double HeightToWidth(Rect sourceRect, double height)
        {
            // Source aspect ratio: 160x90 gives 1.777..., so a height of 100 maps to a width of
            // about 177.8. With a zero source height, double arithmetic makes the ratio infinite
            // or NaN.
            var wh = sourceRect.Width / sourceRect.Height;

            return height * wh;
        }

        /// <summary>
        /// 幅で高さを求める
        /// </summary>
        /// <param name="sourceRect"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        private static double WidthToHeight(Rect sourceRect, double width)
        {
            // Same ratio used the other way: a width of 180 on a 160x90 source maps to a height of
            // 101.25.
            var wh = sourceRect.Width / sourceRect.Height;

            return width / wh;
        }

        /// <summary>
        /// X軸方向にdxだけ変更を加えた矩形の大きさに変更する
        /// </summary>
        /// <param name="sourceRect"></param>
        /// <param name="dx"></param>
        /// <returns></returns>
        private static Rect RectSizeChangeByDx(Rect sourceRect, double dx)
        {
            // The change is doubled because the rectangle is resized about its center: the dragged
            // edge moves by dx and the opposite edge moves by dx the other way. E.g. width 160
            // with dx 10 becomes 180.
            var width = sourceRect.Width + dx * 2;

            return RectSizeChangeToWidth(sourceRect, width);
        }

        /// <summary>
        /// Y軸方向にdyだけ変更を加えた矩形の大きさに変更する
        /// </summary>
        /// <param name="sourceRect"></param>
        /// <param name="dy"></param>
        /// <returns></returns>
        private static Rect RectSizeChangeByDy(Rect sourceRect, double dy)
        {
            // Height counterpart of RectSizeChangeByDx; the width then follows from the source
            // aspect ratio.
            var height = sourceRect.Height + dy * 2;

            return RectSizeChangeToHeight(sourceRect, height);
        }

        /// <summary>
        /// 矩形の幅を変更する
        /// </summary>
        /// <param name="sourceRect"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        private static Rect RectSizeChangeToWidth(Rect sourceRect, double width)
        {
            // Negative widths, e.g. from a large inward drag or a negative scale, are clamped to 0
            // because the WPF Rect constructor rejects negative sizes.
            if (width < 0.0)
            {
                width = 0;
            }

            var height = WidthToHeight(sourceRect, width);

            return RectToCenter(sourceRect, width, height);
        }

        /// <summary>
        /// 矩形の高さを高さに変更する
        /// </summary>
        /// <param name="sourceRect"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private static Rect RectSizeChangeToHeight(Rect sourceRect, double height)
        {
            // Same clamp for heights, for the same reason.
            if (height < 0.0)
            {
                height = 0;
            }

            var width = HeightToWidth(sourceRect, height);

            return RectToCenter(sourceRect, width, height);
        }

        /// <summary>
        /// 中心からサイズが変更するように矩形を取得する
        /// </summary>
        /// <param name="sourceRect"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private static Rect RectToCenter(Rect sourceRect, double width, double height)
        {
            // The new rectangle shares the source center. Source (100,100,160,90) has center
            // (180,145), so a 180x101.25 result starts at (90,94.375).
            var cX = sourceRect.Left + sourceRect.Width / 2;
            var cY = sourceRect.Top + sourceRect.Height / 2;

            var left = cX - width / 2;
            var top = cY - height / 2;

            return new(left, top, width, height);
        }

        /// <summary>
        /// 表示キャンバスに対して、srcの横幅はいくつになるか計算する
        /// </summary>
        /// <param name="sourceRect"></param>
        /// <param name="canvasRect"></param>
        /// <returns></returns>
        private static double CanvasMaxWidth(Rect sourceRect, Rect canvasRect)
        {
            // This is the width the source aspect needs to fill the canvas height. If that is
            // still narrower than the canvas it is the limit; otherwise the canvas width is. E.g.
            // a 16:9 source on a 1000x500 canvas gives 888.9, while on an 800x500 canvas 888.9 is
            // too wide, so 800 (height 450) is returned.
            var over1WMax = HeightToWidth(sourceRect, canvasRect.Height);

            if (over1WMax < canvasRect.Width)
            {
                return over1WMax;
            }

            return canvasRect.Width;
        }

        /// <summary>
        /// 矩形をキャンバス範囲外にはみ出している状況に応じて処理する
        /// </summary>
        /// <param name="sourceRect"></param>
        /// <param name="currentDirection"></param>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        /// <param name="overRect"></param>
        /// <param name="canvasRect"></param>
        /// <param name="rectMax"></param>
        /// <returns></returns>
        private static Rect RectExpandOutside(Rect sourceRect, Models.States.DragStartDirection currentDirection,
                                                double dx, double dy, Rect overRect, Rect canvasRect, Rect rectMax)
        {
            // Starts from the clamped drag result. A direction and overflow combination with no
            // branch below, e.g. a Left drag crossing only the top, keeps that result and is only
            // capped and moved inside at the end.
            Rect expandOutsideRect = overRect;

            (bool Left, bool Right, bool Top, bool Bottom) =
                        CheckOverLine(canvasRect, overRect);

            // For each direction, canvas edges on the dragged side are handled by the Stop helpers
            // and edges on the opposite side by the Over helpers. When both dragged-side edges
            // cross, the narrower Stop result is kept. All candidates share the source center and
            // aspect ratio, so that narrower one keeps both edges within the canvas.
            switch (currentDirection)
            {
                case Models.States.DragStartDirection.Left:
                    if (Left)
                    {
                        // Left edge crossed: the rectangle grows only until its left edge reaches
                        // the canvas border.
                        expandOutsideRect = RectLeftExpandStop(sourceRect);
                    }
                    else if (Right)
                    {
                        // Right side crossed instead: the width comes from
                        // RectLeftExpandRightOver, and the final RectMoveInside shifts any
                        // remaining overflow back.
                        expandOutsideRect = RectLeftExpandRightOver(sourceRect, canvasRect, dx);
                    }
                    break;

                case Models.States.DragStartDirection.Right:
                    if (Right)
                    {
                        // Right edge crossed: the width becomes twice the distance from the center
                        // to the canvas right edge.
                        expandOutsideRect = RectRightExpandStop(sourceRect, canvasRect);
                    }
                    else if (Left)
                    {
                        expandOutsideRect = RectRightExpandLeftOver(sourceRect, dx);
                    }
                    break;

                case Models.States.DragStartDirection.Top:
                    if (Top)
                    {
                        expandOutsideRect = RectTopExpandStop(sourceRect);
                    }
                    else if (Bottom)
                    {
                        expandOutsideRect = RectTopExpandBottomOver(sourceRect, canvasRect, dy);
                    }
                    break;

                case Models.States.DragStartDirection.Bottom:
                    if (Bottom)
                    {
                        expandOutsideRect = RectBottomExpandStop(sourceRect, canvasRect);
                    }
                    else if (Top)
                    {
                        expandOutsideRect = RectBottomExpandTopOver(sourceRect, dy);
                    }
                    break;

                case Models.States.DragStartDirection.TopLeft:
                    // Both dragged edges crossed: the narrower Stop result satisfies both the top
                    // limit and the left limit.
                    if (Top && Left)
                    {
                        var top = RectTopExpandStop(sourceRect);
                        var left = RectLeftExpandStop(sourceRect);
                        expandOutsideRect = ChooseShortWidth(top, left);
                    }
                    else if (Top)
                    {
                        expandOutsideRect = RectTopExpandStop(sourceRect);

                        // The top is held, but the right side was also crossed. The right-side
                        // candidate and the pure vertical drag candidate are combined by taking
                        // the wider one, which is then capped by the top Stop result so the top
                        // limit still holds.
                        if (Right)
                        {
                            var right = RectLeftExpandRightOver(sourceRect, canvasRect, dx);
                            var dy_S = RectSizeChangeByDy(sourceRect, -dy);
                            var r = ChooseLongWidth(right, dy_S);
                            expandOutsideRect = ChooseShortWidth(expandOutsideRect, r);
                        }
                    }
                    else if (Left)
                    {
                        expandOutsideRect = RectLeftExpandStop(sourceRect);

                        if (Bottom)
                        {
                            var bottom = RectTopExpandBottomOver(sourceRect, canvasRect, dy);
                            var dx_S = RectSizeChangeByDx(sourceRect, -dx);
                            var r = ChooseLongWidth(bottom, dx_S);
                            expandOutsideRect = ChooseShortWidth(expandOutsideRect, r);
                        }
                    }
                    else if (Bottom && Right)
                    {
                        // Neither dragged edge crossed, only the two opposite sides: the wider
                        // Over candidate is used and left to the final cap and RectMoveInside.
                        var bottom = RectTopExpandBottomOver(sourceRect, canvasRect, dy);
                        var right = RectLeftExpandRightOver(sourceRect, canvasRect, dx);
                        expandOutsideRect = ChooseLongWidth(bottom, right);
                    }
                    else if (Bottom)
                    {
                        // Only the bottom crossed: the result is the wider of the bottom Over
                        // candidate and the horizontal drag candidate.
                        var bottom = RectTopExpandBottomOver(sourceRect, canvasRect, dy);
                        var dx_S = RectSizeChangeByDx(sourceRect, -dx);
                        expandOutsideRect = ChooseLongWidth(bottom, dx_S);
                    }
                    else if (Right)
                    {
                        var right = RectLeftExpandRightOver(sourceRect, canvasRect, dx);
                        var dy_S = RectSizeChangeByDy(sourceRect, -dy);
                        expandOutsideRect = ChooseLongWidth(right, dy_S);
                    }
                    break;

                // TopRight, BottomLeft and BottomRight mirror TopLeft. They use the Stop helpers
                // for the dragged edges, the Over helpers for the opposite edges, and the same
                // narrower and wider choices, with dx and dy signs matching each corner.
                case Models.States.DragStartDirection.TopRight:
                    if (Top && Right)
                    {
                        var top = RectTopExpandStop(sourceRect);
                        var right = RectRightExpandStop(sourceRect, canvasRect);
                        expandOutsideRect = ChooseShortWidth(top, right);
                    }
                    else if (Top)
                    {
                        expandOutsideRect = RectTopExpandStop(sourceRect);

                        if (Left)
                        {
                            var left = RectRightExpandLeftOver(sourceRect, dx);
                            var dy_S = RectSizeChangeByDy(sourceRect, -dy);
                            var r = ChooseLongWidth(left, dy_S);
                            expandOutsideRect = ChooseShortWidth(expandOutsideRect, r);
                        }
                    }
                    else if (Right)
                    {
                        expandOutsideRect = RectRightExpandStop(sourceRect, canvasRect);

                        if (Bottom)
                        {
                            var bottom = RectTopExpandBottomOver(sourceRect, canvasRect, dy);
                            var dx_S = RectSizeChangeByDx(sourceRect, dx);
                            var r = ChooseLongWidth(bottom, dx_S);
                            expandOutsideRect = ChooseShortWidth(expandOutsideRect, r);
                        }
                    }
                    else if (Bottom && Left)
                    {
                        var bottom = RectTopExpandBottomOver(sourceRect, canvasRect, dy);
                        var left = RectRightExpandLeftOver(sourceRect, dx);
                        expandOutsideRect = ChooseLongWidth(bottom, left);
                    }
                    else if (Bottom)
                    {
                        var bottom = RectTopExpandBottomOver(sourceRect, canvasRect, dy);
                        var dx_S = RectSizeChangeByDx(sourceRect, dx);
                        expandOutsideRect = ChooseLongWidth(bottom, dx_S);
                    }
                    else if (Left)
                    {
                        var left = RectRightExpandLeftOver(sourceRect, dx);
                        var dy_S = RectSizeChangeByDy(sourceRect, -dy);
                        expandOutsideRect = ChooseLongWidth(left, dy_S);
                    }
                    break;

                case Models.States.DragStartDirection.BottomLeft:
                    if (Bottom && Left)
                    {
                        var bottom = RectBottomExpandStop(sourceRect, canvasRect);
                        var left = RectLeftExpandStop(sourceRect);
                        expandOutsideRect = ChooseShortWidth(bottom, left);
                    }
                    else if (Bottom)
                    {
                        expandOutsideRect = RectBottomExpandStop(sourceRect, canvasRect);

                        if (Right)
                        {
                            var right = RectLeftExpandRightOver(sourceRect, canvasRect, dx);
                            var dy_S = RectSizeChangeByDy(sourceRect, dy);
                            var r = ChooseLongWidth(right, dy_S);
                            expandOutsideRect = ChooseShortWidth(expandOutsideRect, r);
                        }
                    }
                    else if (Left)
                    {
                        expandOutsideRect = RectLeftExpandStop(sourceRect);

                        if (Top)
                        {
                            var top = RectBottomExpandTopOver(sourceRect, dy);
                            var dx_S = RectSizeChangeByDx(sourceRect, -dx);
                            var r = ChooseLongWidth(top, dx_S);
                            expandOutsideRect = ChooseShortWidth(expandOutsideRect, r);
                        }
                    }
                    else if (Top && Right)
                    {
                        var top = RectBottomExpandTopOver(sourceRect, dy);
                        var right = RectLeftExpandRightOver(sourceRect, canvasRect, dx);
                        expandOutsideRect = ChooseLongWidth(top, right);
                    }
                    else if (Top)
                    {
                        var top = RectBottomExpandTopOver(sourceRect, dy);
                        var dx_S = RectSizeChangeByDx(sourceRect, -dx);
                        expandOutsideRect = ChooseLongWidth(top, dx_S);
                    }
                    else if (Right)
                    {
                        var right = RectLeftExpandRightOver(sourceRect, canvasRect, dx);
                        var dy_S = RectSizeChangeByDy(sourceRect, dy);
                        expandOutsideRect = ChooseLongWidth(right, dy_S);
                    }
                    break;

                case Models.States.DragStartDirection.BottomRight:
                    if (Bottom && Right)
                    {
                        var bottom = RectBottomExpandStop(sourceRect, canvasRect);
                        var right = RectRightExpandStop(sourceRect, canvasRect);
                        expandOutsideRect = ChooseShortWidth(bottom, right);
                    }
                    else if (Bottom)
                    {
                        expandOutsideRect = RectBottomExpandStop(sourceRect, canvasRect);

                        if (Left)
                        {
                            var left = RectRightExpandLeftOver(sourceRect, dx);
                            var dy_S = RectSizeChangeByDy(sourceRect, dy);
                            var r = ChooseLongWidth(left, dy_S);
                            expandOutsideRect = ChooseShortWidth(expandOutsideRect, r);
                        }
                    }
                    else if (Right)
                    {
                        expandOutsideRect = RectRightExpandStop(sourceRect, canvasRect);

                        if (Top)
                        {
                            var top = RectBottomExpandTopOver(sourceRect, dy);
                            var dx_S = RectSizeChangeByDx(sourceRect, dx);
                            var r = ChooseLongWidth(top, dx_S);
                            expandOutsideRect = ChooseShortWidth(expandOutsideRect, r);
                        }
                    }
                    else if (Top && Left)
                    {
                        var top = RectBottomExpandTopOver(sourceRect, dy);
                        var left = RectRightExpandLeftOver(sourceRect, dx);
                        expandOutsideRect = ChooseLongWidth(top, left);
                    }
                    else if (Top)
                    {
                        var top = RectBottomExpandTopOver(sourceRect, dy);
                        var dx_S = RectSizeChangeByDx(sourceRect, dx);
                        expandOutsideRect = ChooseLongWidth(top, dx_S);
                    }
                    else if (Left)
                    {
                        var left = RectRightExpandLeftOver(sourceRect, dx);
                        var dy_S = RectSizeChangeByDy(sourceRect, dy);
                        expandOutsideRect = ChooseLongWidth(left, dy_S);
                    }
                    break;
            }

            // Final cap with the same upper bound as ToDragRect, because the Stop and Over helpers
            // size from canvas geometry and drag deltas without regard to rectMaxWidth.
            expandOutsideRect = ChooseShortWidth(expandOutsideRect, rectMax);


            // Up to this step the rectangle still has the source center; this call shifts it by
            // the overflow so it sits on the canvas.
            return RectMoveInside(canvasRect, expandOutsideRect);
        }

        /// <summary>
        /// overrectがそのcanvasのどの位置を超えているか
        /// </summary>
        /// <param name="canvasRect"></param>
        /// <param name="overRect"></param>
        /// <returns></returns>
        private static (bool Left, bool Right, bool Top, bool Bottom)
            CheckOverLine(Rect canvasRect, Rect overRect)
        {
            // The comparisons are strict, so an edge lying exactly on a canvas border does not
            // count as crossing it. TopRight.X and BottomLeft.Y are the right and bottom
            // coordinates.
            bool left = overRect.Left < canvasRect.Left;
            bool right = canvasRect.TopRight.X < overRect.TopRight.X;
            bool top = overRect.Top < canvasRect.Top;
            bool bottom = canvasRect.BottomLeft.Y < overRect.BottomLeft.Y;

            return (left, right, top, bottom);
        }

        /// <summary>
        /// 枠を枠内に動かす
        /// </summary>
        /// <param name="canvasRect"></param>
        /// <param name="rect"></param>
        /// <returns></returns>
        private static Rect RectMoveInside(Rect canvasRect, Rect rect)
        {
            // This relies on the canvas starting at (0,0), as both public methods build it. An
            // intersection starting at x 0 means a left overflow, and the rectangle is shifted
            // right by the hidden width. Otherwise it is shifted left by the hidden width, which
            // is zero when it is fully inside. E.g. on a 1000x500 canvas, (-30,10,200,100) moves
            // to x 0 and (900,10,200,100) moves to x 800.
            var intersectRect = Rect.Intersect(canvasRect, rect);

            var widthSubTrl =
                intersectRect.Left == 0 ?
                    rect.Width - intersectRect.Width :
                    intersectRect.Width - rect.Width;
            // Same rule vertically, using the top of the intersection.
            var heightSubTrl =
                intersectRect.Top == 0 ?
                    rect.Height - intersectRect.Height :
                    intersectRect.Height - rect.Height;

            // Only the position changes; the size passed in is kept.
            return new(rect.Left + widthSubTrl,
                        rect.Top + heightSubTrl,
                        rect.Width, rect.Height);
        }

        #region RectExpandOutside用メソッド

        /// <summary>
        /// 左端まで拡大後、停止する矩形を得る
        /// </summary>
        /// <param name="sourceRect"></param>
        /// <returns></returns>
        private static Rect RectLeftExpandStop(Rect sourceRect)
        {
            // Twice the center x is the widest centered width whose left edge sits at 0. E.g. left
            // 100 and width 160 give center 180 and width 360.
            var width = (sourceRect.Left + sourceRect.Width / 2) * 2;
            return RectSizeChangeToWidth(sourceRect, width);
        }

        /// <summary>
        /// 左端まで拡大後、右端にはみ出る矩形を得る
        /// </summary>
        /// <param name="sourceRect"></param>
        /// <param name="canvasRect"></param>
        /// <param name="dx"></param>
        /// <returns></returns>
        private static Rect RectLeftExpandRightOver(Rect sourceRect, Rect canvasRect, double dx)
        {
            // Width is the canvas width minus the source left moved by dx. E.g. canvas 1000, left
            // 700 and dx -50 give 1000 - 650 = 350, which is then centered on the source center.
            var width = canvasRect.Width - (sourceRect.Left + dx);
            return RectSizeChangeToWidth(sourceRect, width);
        }

        /// <summary>
        /// 右端まで拡大後、停止する矩形を得る
        /// </summary>
        /// <param name="sourceRect"></param>
        /// <param name="canvasRect"></param>
        /// <returns></returns>
        private static Rect RectRightExpandStop(Rect sourceRect, Rect canvasRect)
        {
            var midX = sourceRect.Left + sourceRect.Width / 2;
            // Twice the gap from the center to canvas.Width puts the centered right edge on the
            // canvas border. E.g. center x 900 on a 1000-wide canvas gives width 200.
            var width = (canvasRect.Width - midX) * 2;

            return RectSizeChangeToWidth(sourceRect, width);
        }

        /// <summary>
        /// 右端まで拡大後、左端にはみ出る矩形を得る
        /// </summary>
        /// <param name="sourceRect"></param>
        /// <param name="dx"></param>
        /// <returns></returns>
        private static Rect RectRightExpandLeftOver(Rect sourceRect, double dx)
        {
            // Width is the source right edge plus dx; e.g. right edge 260 and dx 40 give 300.
            var width = sourceRect.Left + sourceRect.Width + dx;
            return RectSizeChangeToWidth(sourceRect, width);
        }

        /// <summary>
        /// 上端まで拡大後、停止する矩形を得る
        /// </summary>
        /// <param name="sourceRect"></param>
        /// <returns></returns>
        private static Rect RectTopExpandStop(Rect sourceRect)
        {
            // Twice the center y is the tallest centered height whose top edge sits at 0; the
            // width then follows from the aspect ratio.
            var height = (sourceRect.Top + sourceRect.Height / 2) * 2;
            return RectSizeChangeToHeight(sourceRect, height);
        }

        /// <summary>
        /// 上端まで拡大後、下端にはみ出る矩形を得る
        /// </summary>
        /// <param name="sourceRect"></param>
        /// <param name="canvasRect"></param>
        /// <param name="dy"></param>
        /// <returns></returns>
        private static Rect RectTopExpandBottomOver(Rect sourceRect, Rect canvasRect, double dy)
        {
            // Height counterpart of RectLeftExpandRightOver: the canvas height minus the source
            // top moved by dy.
            var height = canvasRect.Height - (sourceRect.Top + dy);
            return RectSizeChangeToHeight(sourceRect, height);
        }

        /// <summary>
        /// 下端まで拡大後、停止する矩形を得る
        /// </summary>
        /// <param name="sourceRect"></param>
        /// <param name="canvasRect"></param>
        /// <returns></returns>
        private static Rect RectBottomExpandStop(Rect sourceRect, Rect canvasRect)
        {
            var midY = sourceRect.Top + sourceRect.Height / 2;
            // Twice the gap from the center to canvas.Height puts the centered bottom edge on the
            // canvas border.
            var height = (canvasRect.Height - midY) * 2;

            return RectSizeChangeToHeight(sourceRect, height);
        }

        /// <summary>
        /// 下端まで拡大後、上端にはみ出る矩形を得る
        /// </summary>
        /// <param name="sourceRect"></param>
        /// <param name="dy"></param>
        /// <returns></returns>
        private static Rect RectBottomExpandTopOver(Rect sourceRect, double dy)
        {
            // Height is the source bottom edge plus dy, the vertical counterpart of
            // RectRightExpandLeftOver.
            var height = sourceRect.Top + sourceRect.Height + dy;
            return RectSizeChangeToHeight(sourceRect, height);
        }

        #endregion
    }
}
