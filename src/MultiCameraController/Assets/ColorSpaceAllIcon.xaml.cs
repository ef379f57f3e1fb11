/*
 * Code-behind for a user control; the constructor builds its content from the matching XAML file.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// ColorSpaceAllIcon.xaml の相互作用ロジック
    /// </summary>
    public partial class ColorSpaceAllIcon : UserControl
    {
        public ColorSpaceAllIcon()
        {
            InitializeComponent();
        }
    }
}
