/*
 * Code-behind for a user control that loads its visual tree from XAML on construction.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// ExpandUpIcon.xaml の相互作用ロジック
    /// </summary>
    public partial class ExpandUpIcon : UserControl
    {
        public ExpandUpIcon()
        {
            InitializeComponent();
        }
    }
}
