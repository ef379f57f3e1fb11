/*
 * Holds a display mode name together with a pair of WPF GridLength values, Before and After,
 * grouped in their own class for binding.
 */
using System.Windows;

namespace MultiCameraController.ViewModels
{
    public class DispImageModeSource
    {
        public string DispModeName
        {
            get;
            set;
        }

        public DispImageGridHeight GridHeight
        {
            get;
            set;
        }

    }

    public class DispImageGridHeight
    {
        public GridLength Before
        {
            get;
            set;
        }
        public GridLength After
        {
            get;
            set;
        }
    }

}
