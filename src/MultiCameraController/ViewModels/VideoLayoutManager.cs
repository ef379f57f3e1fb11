/*
 * Maps the selected display type to fixed cell placements on a 6-by-6 grid, then reports how many
 * videos fit and a per-type resolution value. One shared instance is exposed, and changing
 * LayoutType changes what Layouts, VideoCount and Resolution return on their next read.
 */
using MultiCameraController.ViewModels;
using MultiCameraController.Models.States;
using System;
using System.Linq;

namespace MultiCameraController.ViewModels
{
    public class VideoLayoutManager
    {
        /// <summary>
        /// Starts at the nine-cell arrangement, so VideoCount is 9 until another type is set.
        /// </summary>
        public ImageDisplayType LayoutType { get; set; } = ImageDisplayType.D3x3;

        /// <summary>
        /// A single cell spanning all six rows and columns.
        /// </summary>
        private readonly LayoutInfo[] _onlyOneLayouts = new LayoutInfo[]
        {
            new LayoutInfo{ Row = 0, Column = 0, RowSpan = 6, ColumnSpan = 6 },
        };

        /// <summary>
        /// Four 3-by-3 quadrants that tile the grid with no overlap.
        /// </summary>
        private readonly LayoutInfo[] _twoByTwoLayouts = new LayoutInfo[]
        {
            new LayoutInfo{ Row = 0, Column = 0, RowSpan = 3, ColumnSpan = 3 },
            new LayoutInfo{ Row = 0, Column = 3, RowSpan = 3, ColumnSpan = 3 },
            new LayoutInfo{ Row = 3, Column = 0, RowSpan = 3, ColumnSpan = 3 },
            new LayoutInfo{ Row = 3, Column = 3, RowSpan = 3, ColumnSpan = 3 },
        };

        private readonly LayoutInfo[] _threeByThreeLayouts = new LayoutInfo[]
        {
            new LayoutInfo{ Row = 0, Column = 0, RowSpan = 2, ColumnSpan = 2 },
            new LayoutInfo{ Row = 0, Column = 2, RowSpan = 2, ColumnSpan = 2 },
            new LayoutInfo{ Row = 0, Column = 4, RowSpan = 2, ColumnSpan = 2 },
            new LayoutInfo{ Row = 2, Column = 0, RowSpan = 2, ColumnSpan = 2 },
            new LayoutInfo{ Row = 2, Column = 2, RowSpan = 2, ColumnSpan = 2 },
            new LayoutInfo{ Row = 2, Column = 4, RowSpan = 2, ColumnSpan = 2 },
            new LayoutInfo{ Row = 4, Column = 0, RowSpan = 2, ColumnSpan = 2 },
            new LayoutInfo{ Row = 4, Column = 2, RowSpan = 2, ColumnSpan = 2 },
            new LayoutInfo{ Row = 4, Column = 4, RowSpan = 2, ColumnSpan = 2 },
        };

        /// <summary>
        /// One 4-by-4 cell at the top left, with five 2-by-2 cells down the right side and across
        /// the bottom; the areas add up to 16 + 5×4 = 36, covering the whole grid.
        /// </summary>
        private readonly LayoutInfo[] _oneAndFiveLayouts = new LayoutInfo[]
        {
            new LayoutInfo{ Row = 0, Column = 0, RowSpan = 4, ColumnSpan = 4 },
            new LayoutInfo{ Row = 0, Column = 4, RowSpan = 2, ColumnSpan = 2 },
            new LayoutInfo{ Row = 2, Column = 4, RowSpan = 2, ColumnSpan = 2 },
            new LayoutInfo{ Row = 4, Column = 0, RowSpan = 2, ColumnSpan = 2 },
            new LayoutInfo{ Row = 4, Column = 2, RowSpan = 2, ColumnSpan = 2 },
            new LayoutInfo{ Row = 4, Column = 4, RowSpan = 2, ColumnSpan = 2 },
        };

        public LayoutInfo[] Layouts
        {
            get
            {
                // Any value without its own arm falls back to the single full-grid cell, so
                // reading Layouts never throws.
                return LayoutType switch
                {
                    ImageDisplayType.D1x1 => _onlyOneLayouts,
                    ImageDisplayType.D2x2 => _twoByTwoLayouts,
                    ImageDisplayType.D3x3 => _threeByThreeLayouts,
                    ImageDisplayType.L1S5 => _oneAndFiveLayouts,
                    _ => _onlyOneLayouts,
                };
            }
        }

        /// <summary>
        /// Recomputed on every read from the current arrangement, for example 6 for L1S5.
        /// </summary>
        public int VideoCount => Layouts.Count();

        public int Resolution
        {
            get
            {
                // L1S5 returns 3, the same as D3x3; its small cells are 2-by-2, matching the
                // nine-cell layout. Unlike Layouts, an unlisted type throws here.
                return LayoutType switch
                {
                    ImageDisplayType.D1x1 => 1,
                    ImageDisplayType.D2x2 => 2,
                    ImageDisplayType.D3x3 => 3,
                    ImageDisplayType.L1S5 => 3,
                    _ => throw new ArgumentException($"Invalid type [{LayoutType}]"),
                };
            }
        }

        /// <summary>
        /// Created once when the class is first used; the private constructor stops other code from
        /// making another instance.
        /// </summary>
        public static VideoLayoutManager Instance { get; } = new VideoLayoutManager();

        private VideoLayoutManager()
        { }
    }
}
