/*
 * Holds a tracked box as integer left, top, width and height plus an integer id, each exposed as a
 * bindable property. Every setter goes through Prism's SetProperty, which stores the value and
 * raises PropertyChanged only when it differs from the stored one. The constructor assigns through
 * those setters. AutoTrackFigureLineSingle and AutoTrackFigureLineDouble copy all five values when
 * built from one of these objects.
 */
using Prism.Mvvm;
using System.Windows;

namespace MultiCameraController.ViewModels
{
    public class AutoTrackFigure : BindableBase
    {
        private int _width;
        private int _height;
        private int _left;
        private int _top;
        private int _id;


        public AutoTrackFigure(int left, int top, int width, int height, int id)
        {
            Width = width;
            Height = height;
            Left = left;
            Top = top;
            Id = id;
        }


        public int Width
        {
            get { return _width; }
            set
            {
                SetProperty(ref _width, value);
            }
        }

        public int Height
        {
            get { return _height; }
            set
            {
                SetProperty(ref _height, value);
            }
        }

        public int Left
        {
            get { return _left; }
            set
            {
                SetProperty(ref _left, value);
            }
        }

        public int Top
        {
            get { return _top; }
            set
            {
                SetProperty(ref _top, value);
            }
        }

        public int Id
        {
            get { return _id; }
            set
            {
                SetProperty(ref _id, value);
            }
        }
    }
}
