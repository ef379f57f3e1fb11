/*
 * Code-behind for a user control; the constructor builds its content from the matching XAML file.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// Brightness_low.xaml の相互作用ロジック
    /// </summary>
    public partial class Brightness_low : UserControl
    {
        public Brightness_low()
        {
            InitializeComponent();
        }
    }
}
