/*
 * Code-behind for the add-on PTZF panel; it only loads the XAML content and adds no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// アドオン欄のパン・チルト・ズーム・フォーカスの操作パネル
    /// </summary>
    public partial class PtzfAddOnOperation : UserControl
    {
        public PtzfAddOnOperation()
        {
            InitializeComponent();
        }
    }
}
