/*
 * Code-behind for a user control that only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// VersionDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class VersionDialog : UserControl
    {
        public VersionDialog()
        {
            InitializeComponent();
        }
    }
}
