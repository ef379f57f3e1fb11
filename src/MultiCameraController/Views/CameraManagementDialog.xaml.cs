/*
 * Code-behind for the camera management dialog: it copies the PasswordBox text into the view
 * model, and forwards a per-row choice of PT speed control mode to the camera of that row through
 * its command.
 */
using System.Windows;
using System.Windows.Controls;
using MultiCameraController.Models.States;
using MultiCameraController.ViewModels;

namespace MultiCameraController.Views
{
    /// <summary>
    /// カメラ管理ダイアログ
    /// </summary>
    public partial class CameraManagementDialog : UserControl
    {
        public CameraManagementDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PasswordBoxはバインドできないので入力をViewModelへ渡す
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            ((CameraManagementDialogViewModel)DataContext).Password = ((PasswordBox)sender).Password;
        }

        /// <summary>
        /// 利用者が選んだPTの速度制御モードをその行のカメラへ(表示時の選択や今と同じモードでは送らない)
        /// </summary>
        private void OnPtSpeedControlSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty for the selection made when the row first shows, so only a
            // change from an earlier value passes; e.g. picking mode B while the camera already
            // reports B sends nothing.
            if (e.RemovedItems.Count > 0 && sender is ComboBox comboBox && comboBox.DataContext is ObservableCamera camera
                && (PtSpeedControlMode?)comboBox.SelectedValue != camera.CurrentPtSpeedControlMode)
            {
                // The nullable cast lets a cleared selection reach the command as null.
                camera.OnPtSpeedControlSelectionChanged.Execute((PtSpeedControlMode?)comboBox.SelectedValue);
            }
        }
    }
}
