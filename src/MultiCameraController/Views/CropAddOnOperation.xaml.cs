/*
 * Code-behind for the add-on crop panel; it only loads the XAML content and adds no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// アドオン欄の切り出し枠の操作パネル
    /// </summary>
    public partial class CropAddOnOperation : UserControl
    {
        public CropAddOnOperation()
        {
            InitializeComponent();
        }
    }
}
