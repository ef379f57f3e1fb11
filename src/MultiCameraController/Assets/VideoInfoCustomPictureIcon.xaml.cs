/*
 * WPF UserControl code-behind whose constructor only runs InitializeComponent, so the control's
 * content is defined entirely in its XAML.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// VideoInfoCustomPictureIcon.xaml の相互作用ロジック
    /// </summary>
    public partial class VideoInfoCustomPictureIcon : UserControl
    {
        public VideoInfoCustomPictureIcon()
        {
            InitializeComponent();
        }
    }
}
