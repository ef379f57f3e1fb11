/*
 * Code-behind for a user control; the constructor builds its content from the matching XAML file.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// ExpandRightIcon.xaml の相互作用ロジック
    /// </summary>
    public partial class ExpandRightIcon : UserControl
    {
        public ExpandRightIcon()
        {
            InitializeComponent();
        }
    }
}
