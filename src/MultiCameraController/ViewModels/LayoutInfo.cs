/*
 * Grid placement data: the starting row and column, plus how many rows and columns it spans.
 */
using System.Windows;
using System.Windows.Controls;

namespace MultiCameraController.ViewModels
{
    public class LayoutInfo
    {
        public int Row { get; set; }
        public int RowSpan { get; set; }
        public int Column { get; set; }
        public int ColumnSpan { get; set; }
    }
}
