/*
 * Holds a crop rectangle as bindable double coordinates, with flags for whether it is fixed and
 * whether it is empty. It also exposes derived drawing coordinates for three nested outlines and a
 * centred label, all relative to the crop's own top-left corner. Setting Width or Height raises
 * change notifications for every derived value that reads it, so bound drawing updates. Left and
 * Top affect none of the derived values.
 */
using Prism.Mvvm;

namespace MultiCameraController.ViewModels
{
    public class CropFigure : BindableBase
    {
        private double _width;
        private double _height;
        private double _left;
        private double _top;
        private bool _isFixed;
        private bool _isEmpty;


        public CropFigure(double left, double top, double width, double height, bool isFixed)
        {
            Width = width;
            Height = height;
            Left = left;
            Top = top;
            IsFixed = isFixed;
            IsEmpty = false;
        }

        public CropFigure(CropFigure src)
        {
            Width = src.Width;
            Height = src.Height;
            Left = src.Left;
            Top = src.Top;
            IsFixed = src.IsFixed;
            IsEmpty = src.IsEmpty;
        }

        /// <summary>
        /// An empty crop: zero size at the origin, marked both fixed and empty.
        /// </summary>
        public CropFigure()
        {
            Width = 0;
            Height = 0;
            Left = 0;
            Top = 0;
            IsFixed = true;
            IsEmpty = true;
        }


        public double Width
        {
            get { return _width; }
            set
            {
                // The extra notifications are raised on every assignment, even when SetProperty
                // found the value unchanged.
                SetProperty(ref _width, value);

                RaisePropertyChanged(nameof(LeftOffsetCropNumberRect));
                RaisePropertyChanged(nameof(LeftOffsetCropNumberText));
                RaisePropertyChanged(nameof(RightMain));
                RaisePropertyChanged(nameof(RightBorderOuter));
                RaisePropertyChanged(nameof(RightBorderInner));
            }
        }

        public double Height
        {
            get { return _height; }
            set
            {
                SetProperty(ref _height, value);

                RaisePropertyChanged(nameof(BottomMain));
                RaisePropertyChanged(nameof(BottomBorderOuter));
                RaisePropertyChanged(nameof(BottomBorderInner));
            }
        }

        public double Left
        {
            get { return _left; }
            set
            {
                SetProperty(ref _left, value);
            }
        }

        public double Top
        {
            get { return _top; }
            set
            {
                SetProperty(ref _top, value);
            }
        }

        public bool IsFixed
        {
            get { return _isFixed; }
            set
            {
                SetProperty(ref _isFixed, value);
            }
        }

        public bool IsEmpty
        {
            get { return _isEmpty; }
            set
            {
                SetProperty(ref _isEmpty, value);
            }
        }


        // 左に描画しているクロップ幅表示のRectの横の座標を、クロップの横の長さから求める
        public double LeftOffsetCropNumberRect
        {
            // For Width 100 this gives 40, and LeftOffsetCropNumberText below gives 46, so the
            // text sits 6 units right of its box, both just left of the horizontal centre.
            get { return Width / 2 - 10; }
        }

        // 左に描画しているクロップ幅表示の幅の座標を、クロップの横の長さから求める
        public double LeftOffsetCropNumberText
        {
            get { return Width / 2 - 4; }
        }


        // 以下は描画するクロップの座標


        public double LeftMain => 1.5;

        /// <summary>
        /// The main line is inset 1.5 from every edge, the outer border lies on the edges and the
        /// inner border is inset 3. For a 100 by 60 crop the right and bottom values are 98.5 and
        /// 58.5, 100 and 60, and 97 and 57.
        /// </summary>
        public double TopMain => 1.5;

        public double RightMain
        {
            get { return Width - 1.5; }
        }

        public double BottomMain
        {
            get { return Height - 1.5; }
        }

        public double LeftBorderOuter => 0;

        public double TopBorderOuter => 0;

        public double RightBorderOuter
        {
            get { return Width; }
        }

        public double BottomBorderOuter
        {
            get { return Height; }
        }

        public double LeftBorderInner => 3;

        public double TopBorderInner => 3;

        public double RightBorderInner
        {
            get { return Width - 3; }
        }

        public double BottomBorderInner
        {
            get { return Height - 3; }
        }

        /// <summary>
        /// Dash offsets for the three outlines, fixed and independent of the crop size.
        /// </summary>
        public double StrokeDashOffsetMain => 1;

        public double StrokeDashOffsetBorderOuter => 0;

        public double StrokeDashOffsetBorderInner => 3;
    }
}
