/*
 * Pairs a sort property path, which may be null, with a sort direction.
 */
using System.ComponentModel;

namespace MultiCameraController.Models.States
{
    public class ListSortInfomation
    {
        public string? SortPath { get; set; }

        public ListSortDirection SortDirection { get; set; }
    }
}
