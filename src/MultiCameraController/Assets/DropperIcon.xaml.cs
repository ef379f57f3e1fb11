/*
 * Code-behind for a user control that loads its visual tree from XAML on construction.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// Dropper.xaml の相互作用ロジック
    /// </summary>
    public partial class DropperIcon : UserControl
    {
        public DropperIcon()
        {
            InitializeComponent();
        }
    }
}
