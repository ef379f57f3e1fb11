/*
 * Code-behind for a user control that loads its visual tree from XAML on construction.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// EyeCatchIcon.xaml の相互作用ロジック
    /// </summary>
    public partial class EyeCatchIcon : UserControl
    {
        public EyeCatchIcon()
        {
            InitializeComponent();
        }
    }
}
