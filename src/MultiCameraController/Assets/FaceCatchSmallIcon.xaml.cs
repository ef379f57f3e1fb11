/*
 * Code-behind for a user control whose constructor loads the visual content declared in its XAML
 * markup.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// FaceCatchSmallIcon.xaml の相互作用ロジック
    /// </summary>
    public partial class FaceCatchSmallIcon : UserControl
    {
        public FaceCatchSmallIcon()
        {
            InitializeComponent();
        }
    }
}
