/*
 * Code-behind for a user control whose constructor loads the visual content declared in its XAML
 * markup.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// CustomPictureIcon.xaml の相互作用ロジック
    /// </summary>
    public partial class CustomPictureIcon : UserControl
    {
        public CustomPictureIcon()
        {
            InitializeComponent();
        }
    }
}
