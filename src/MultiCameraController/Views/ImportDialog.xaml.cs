/*
 * Code-behind for the import dialog; it only loads the XAML content and adds no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// インポートダイアログ
    /// </summary>
    public partial class ImportDialog : UserControl
    {
        public ImportDialog()
        {
            InitializeComponent();
        }
    }
}
