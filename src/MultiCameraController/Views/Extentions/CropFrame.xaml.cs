/*
 * A UserControl whose code-behind only declares dependency properties describing one crop region:
 * its number, figure, selected and visible flags, and two stroke dash patterns. Whoever places the
 * control sets or binds these values; the class adds no behavior of its own. None of them use
 * BindsTwoWayByDefault, so bindings are one-way unless the binding asks otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MultiCameraController.Views.Extentions
{
    /// <summary>
    /// CropFrame.xaml の相互作用ロジック
    /// </summary>
    public partial class CropFrame : UserControl
    {
        #region DependencyProperty
        /// <summary>
        /// Defaults to 0 until set.
        /// </summary>
        public static readonly DependencyProperty CurrentCropNumberProperty
            = DependencyProperty.Register(nameof(CurrentCropNumber), typeof(int), typeof(CropFrame), new FrameworkPropertyMetadata(0));
        /// <summary>
        /// The figure type comes from the ViewModels namespace and defaults to null, so consumers
        /// of this property must allow for an unset figure.
        /// </summary>
        public static readonly DependencyProperty CurrentCropFigureProperty
            = DependencyProperty.Register(nameof(CurrentCropFigure), typeof(MultiCameraController.ViewModels.CropFigure), typeof(CropFrame), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// Both flags default to false.
        /// </summary>
        public static readonly DependencyProperty CurrentIsSelectedCropProperty
            = DependencyProperty.Register(nameof(CurrentIsSelectedCrop), typeof(bool), typeof(CropFrame), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty CurrentIsVisibleCropProperty
            = DependencyProperty.Register(nameof(CurrentIsVisibleCrop), typeof(bool), typeof(CropFrame), new FrameworkPropertyMetadata(false));
        /// <summary>
        /// The empty DoubleCollection in the metadata is one instance shared by every CropFrame
        /// that has not set its own value. Replace it rather than changing it in place. In WPF an
        /// empty dash array draws a solid line.
        /// </summary>
        public static readonly DependencyProperty CurrentBorderStrokeDashArrayProperty
            = DependencyProperty.Register(nameof(CurrentBorderStrokeDashArray), typeof(DoubleCollection), typeof(CropFrame), new FrameworkPropertyMetadata(new DoubleCollection()));
        /// <summary>
        /// This has the same shared empty default as the border dash array, used for the main
        /// stroke.
        /// </summary>
        public static readonly DependencyProperty CurrentMainStrokeDashArrayProperty
            = DependencyProperty.Register(nameof(CurrentMainStrokeDashArray), typeof(DoubleCollection), typeof(CropFrame), new FrameworkPropertyMetadata(new DoubleCollection()));
        #endregion

        #region Property
        public int CurrentCropNumber
        {
            get { return (int)GetValue(CurrentCropNumberProperty); }
            set { SetValue(CurrentCropNumberProperty, value); }
        }
        public MultiCameraController.ViewModels.CropFigure CurrentCropFigure
        {
            get { return (MultiCameraController.ViewModels.CropFigure)GetValue(CurrentCropFigureProperty); }
            set { SetValue(CurrentCropFigureProperty, value); }
        }
        public bool CurrentIsSelectedCrop
        {
            get { return (bool)GetValue(CurrentIsSelectedCropProperty); }
            set { SetValue(CurrentIsSelectedCropProperty, value); }
        }
        public bool CurrentIsVisibleCrop
        {
            get { return (bool)GetValue(CurrentIsVisibleCropProperty); }
            set { SetValue(CurrentIsVisibleCropProperty, value); }
        }
        public DoubleCollection CurrentBorderStrokeDashArray
        {
            get { return (DoubleCollection)GetValue(CurrentBorderStrokeDashArrayProperty); }
            set { SetValue(CurrentBorderStrokeDashArrayProperty, value); }
        }
        public DoubleCollection CurrentMainStrokeDashArray
        {
            get { return (DoubleCollection)GetValue(CurrentMainStrokeDashArrayProperty); }
            set { SetValue(CurrentMainStrokeDashArrayProperty, value); }
        }
        #endregion

        public CropFrame()
        {
            // This loads the control's markup; there is no further setup.
            InitializeComponent();
        }
    }
}
