/*
 * Holds a box as bindable double left, top, width and height plus an integer size level. It
 * produces six WPF path-markup strings whose coordinates are fixed fractions of Width and Height,
 * so the drawn shapes scale with the box. Any assignment to the four box properties raises
 * notifications for all six paths and both offsets, although the paths read only Width and Height.
 * Two integer offsets give negative shifts derived from the size.
 */
using Prism.Mvvm;

namespace MultiCameraController.ViewModels
{
    public class SilhouetteFigure : BindableBase
    {
        private double _width;
        private double _height;
        private double _left;
        private double _top;
        /// <summary>
        /// Stored and notified on change; none of the derived values below read it.
        /// </summary>
        private int _silhouetteSizelevel;


        public SilhouetteFigure(double left, double top, double width, double height, int silhouetteSizeLevel)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
            SilhouetteSizeLevel = silhouetteSizeLevel;
        }

        /// <summary>
        /// Copies all five values into a separate instance, so later edits to either object do not
        /// affect the other.
        /// </summary>
        public SilhouetteFigure(SilhouetteFigure src)
        {
            Left = src.Left;
            Top = src.Top;
            Width = src.Width;
            Height = src.Height;
            SilhouetteSizeLevel = src.SilhouetteSizeLevel;
        }

        public SilhouetteFigure()
        {
            Left = 0;
            Top = 0;
            Width = 0;
            Height = 0;
            SilhouetteSizeLevel = 1;
        }


        public double Left
        {
            get { return _left; }
            set
            {
                // The eight extra notifications fire on every assignment, including when
                // SetProperty saw no change.
                SetProperty(ref _left, value);

                RaisePropertyChanged(nameof(Path1));
                RaisePropertyChanged(nameof(Path2));
                RaisePropertyChanged(nameof(Path3));
                RaisePropertyChanged(nameof(Path4));
                RaisePropertyChanged(nameof(Path5));
                RaisePropertyChanged(nameof(Path6));
                RaisePropertyChanged(nameof(OffsetWidth));
                RaisePropertyChanged(nameof(OffsetHeight));
            }
        }

        public double Top
        {
            get { return _top; }
            set
            {
                SetProperty(ref _top, value);

                RaisePropertyChanged(nameof(Path1));
                RaisePropertyChanged(nameof(Path2));
                RaisePropertyChanged(nameof(Path3));
                RaisePropertyChanged(nameof(Path4));
                RaisePropertyChanged(nameof(Path5));
                RaisePropertyChanged(nameof(Path6));
                RaisePropertyChanged(nameof(OffsetWidth));
                RaisePropertyChanged(nameof(OffsetHeight));
            }
        }

        public double Width
        {
            get { return _width; }
            set
            {
                SetProperty(ref _width, value);

                RaisePropertyChanged(nameof(Path1));
                RaisePropertyChanged(nameof(Path2));
                RaisePropertyChanged(nameof(Path3));
                RaisePropertyChanged(nameof(Path4));
                RaisePropertyChanged(nameof(Path5));
                RaisePropertyChanged(nameof(Path6));
                RaisePropertyChanged(nameof(OffsetWidth));
                RaisePropertyChanged(nameof(OffsetHeight));
            }
        }

        public double Height
        {
            get { return _height; }
            set
            {
                SetProperty(ref _height, value);

                RaisePropertyChanged(nameof(Path1));
                RaisePropertyChanged(nameof(Path2));
                RaisePropertyChanged(nameof(Path3));
                RaisePropertyChanged(nameof(Path4));
                RaisePropertyChanged(nameof(Path5));
                RaisePropertyChanged(nameof(Path6));
                RaisePropertyChanged(nameof(OffsetWidth));
                RaisePropertyChanged(nameof(OffsetHeight));
            }
        }

        public int SilhouetteSizeLevel
        {
            get { return _silhouetteSizelevel; }
            set
            {
                SetProperty(ref _silhouetteSizelevel, value);
            }
        }


        public string Path1
        {
            get
            {
                // In path markup, F1 selects the nonzero fill rule, M moves, C draws a cubic
                // Bezier through two control points, L draws a line and Z closes the figure.
                // Invariant formatting keeps a period as the decimal separator, which the
                // comma-separated coordinate pairs need. This path is a closed loop of four curves
                // through (0.5W, 0.015H), (0.69W, 0.081H), (0.5W, 0.146H) and (0.309W, 0.081H);
                // with Width 200 its first x is 100.
                return FormattableString.Invariant($"F1 M {Width * 0.500},{Height * 0.015} C {Width * 0.605},{Height * 0.015} {Width * 0.690},{Height * 0.045} {Width * 0.690},{Height * 0.081} C {Width * 0.690},{Height * 0.117} {Width * 0.605},{Height * 0.146} {Width * 0.500},{Height * 0.146} C {Width * 0.394},{Height * 0.146} {Width * 0.309},{Height * 0.117} {Width * 0.309},{Height * 0.081} C {Width * 0.309},{Height * 0.045} {Width * 0.394},{Height * 0.015} {Width * 0.500},{Height * 0.015} Z");
            }
        }

        public string Path2
        {
            get
            {
                // Same markup as Path1, so both return identical geometry for the same size.
                return FormattableString.Invariant($"F1 M {Width * 0.500},{Height * 0.015} C {Width * 0.605},{Height * 0.015} {Width * 0.690},{Height * 0.045} {Width * 0.690},{Height * 0.081} C {Width * 0.690},{Height * 0.117} {Width * 0.605},{Height * 0.146} {Width * 0.500},{Height * 0.146} C {Width * 0.394},{Height * 0.146} {Width * 0.309},{Height * 0.117} {Width * 0.309},{Height * 0.081} C {Width * 0.309},{Height * 0.045} {Width * 0.394},{Height * 0.015} {Width * 0.500},{Height * 0.015} Z");
            }
        }


        public string Path3
        {
            get
            {
                // Draws a line from (0.913W, 0.566H) up to (0.95W, 0.279H), two curves over the
                // top through (0.5W, 0.18H) to (0.05W, 0.279H), then lines down to (0.086W,
                // 0.566H), in to (0.276W, 0.566H), down to (0.313W, 0.984H), across to (0.686W,
                // 0.984H) and up to (0.723W, 0.566H). The last curve's control points lie on the
                // line back to the start, so it draws straight.
                return FormattableString.Invariant($"F1 M {Width * 0.913},{Height * 0.566} L {Width * 0.950},{Height * 0.279} C {Width * 0.950},{Height * 0.225} {Width * 0.748},{Height * 0.180} {Width * 0.500},{Height * 0.180} C {Width * 0.251},{Height * 0.180} {Width * 0.050},{Height * 0.225} {Width * 0.050},{Height * 0.279} L {Width * 0.086},{Height * 0.566} L {Width * 0.276},{Height * 0.566} L {Width * 0.313},{Height * 0.984} L {Width * 0.686},{Height * 0.984} L {Width * 0.723},{Height * 0.566} C {Width * 0.723},{Height * 0.566} {Width * 0.913},{Height * 0.566} {Width * 0.913},{Height * 0.566} Z");
            }
        }

        public string Path4
        {
            get
            {
                // Identical markup to Path3; an edit to one leaves the other unchanged.
                return FormattableString.Invariant($"F1 M {Width * 0.913},{Height * 0.566} L {Width * 0.950},{Height * 0.279} C {Width * 0.950},{Height * 0.225} {Width * 0.748},{Height * 0.180} {Width * 0.500},{Height * 0.180} C {Width * 0.251},{Height * 0.180} {Width * 0.050},{Height * 0.225} {Width * 0.050},{Height * 0.279} L {Width * 0.086},{Height * 0.566} L {Width * 0.276},{Height * 0.566} L {Width * 0.313},{Height * 0.984} L {Width * 0.686},{Height * 0.984} L {Width * 0.723},{Height * 0.566} C {Width * 0.723},{Height * 0.566} {Width * 0.913},{Height * 0.566} {Width * 0.913},{Height * 0.566} Z");
            }
        }

        public string Path5
        {
            get
            {
                // A twelve-corner cross. Its horizontal bar spans 0.475W to 0.525W between 0.078H
                // and 0.083H, and its vertical bar spans 0.491W to 0.508W between 0.073H and
                // 0.089H.
                return FormattableString.Invariant($"F1 M {Width * 0.525},{Height * 0.078} L {Width * 0.508},{Height * 0.078} L {Width * 0.508},{Height * 0.073} L {Width * 0.491},{Height * 0.073} L {Width * 0.491},{Height * 0.078} L {Width * 0.475},{Height * 0.078} L {Width * 0.475},{Height * 0.083} L {Width * 0.491},{Height * 0.083} L {Width * 0.491},{Height * 0.089} L {Width * 0.508},{Height * 0.089} L {Width * 0.508},{Height * 0.083} L {Width * 0.525},{Height * 0.083} L {Width * 0.525},{Height * 0.078} Z");
            }
        }

        public string Path6
        {
            get
            {
                // A thinner cross of the same form, with a horizontal bar from 0.480W to 0.519W
                // between 0.080H and 0.082H and a vertical bar from 0.497W to 0.502W between
                // 0.075H and 0.087H, so it lies inside Path5's cross.
                return FormattableString.Invariant($"F1 M {Width * 0.519},{Height * 0.080} L {Width * 0.502},{Height * 0.080} L {Width * 0.502},{Height * 0.075} L {Width * 0.497},{Height * 0.075} L {Width * 0.497},{Height * 0.080} L {Width * 0.480},{Height * 0.080} L {Width * 0.480},{Height * 0.082} L {Width * 0.497},{Height * 0.082} L {Width * 0.497},{Height * 0.087} L {Width * 0.502},{Height * 0.087} L {Width * 0.502},{Height * 0.082} L {Width * 0.519},{Height * 0.082} L {Width * 0.519},{Height * 0.080} Z");
            }
        }

        public int OffsetWidth
        {
            // Width is truncated to int before halving, the product is truncated again and the
            // result negated. For example, Width 101.7 gives 101, then 50.5, then 50, so the
            // result is -50.
            get { return 0 - (int)((int)Width * 0.5); }
        }

        public int OffsetHeight
        {
            // Applies the same truncation with a factor of 0.08: Height 100.9 gives 100, then 8,
            // so the result is -8.
            get { return 0 - (int)((int)Height * 0.08); }
        }

    }
}
