/*
 * Code-behind for the control settings window that sends a row's joystick assignment to the view
 * model when the user changes that row's selection.
 */
using System.Windows.Controls;
using MultiCameraController.Models.States;
using MultiCameraController.ViewModels;

namespace MultiCameraController.Views
{
    /// <summary>
    /// 操作設定ウィンドウ
    /// </summary>
    public partial class ControlSettingWindow : UserControl
    {
        public ControlSettingWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 利用者が選んだジョイスティックの入力をその行の割り当てとして送る(表示時の選択では送らない)
        /// </summary>
        private void OnJoystickKeySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems marks the first selection made when the row shows, so only
            // real changes are sent; rows whose DataContext is not a FunctionJoystickKeyAssignment
            // are ignored.
            if (e.RemovedItems.Count > 0 && sender is ComboBox comboBox && comboBox.DataContext is FunctionJoystickKeyAssignment assignment)
            {
                ((ControlSettingWindowViewModel)DataContext).OnJoystickKeyAssignmentChanged.Execute(assignment);
            }
        }
    }
}
