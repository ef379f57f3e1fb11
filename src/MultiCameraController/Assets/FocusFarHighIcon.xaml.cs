/*
 * Code-behind for a user control; the constructor builds its content from the matching XAML file.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// FocusFarHighIcon.xaml の相互作用ロジック
    /// </summary>
    public partial class FocusFarHighIcon : UserControl
    {
        public FocusFarHighIcon()
        {
            InitializeComponent();
        }
    }
}
