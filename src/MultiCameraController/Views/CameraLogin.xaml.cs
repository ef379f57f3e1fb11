/*
 * Code-behind for the login dialog that copies the PasswordBox text into
 * CameraLoginViewModel.Password on every change; the cast throws if DataContext is any other type.
 */
using System.Windows;
using System.Windows.Controls;
using MultiCameraController.ViewModels;

namespace MultiCameraController.Views
{
    /// <summary>
    /// カメラログインダイアログ
    /// </summary>
    public partial class CameraLogin : UserControl
    {
        public CameraLogin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PasswordBox はバインドできないため、入力をViewModelへ渡す
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((CameraLoginViewModel)DataContext).Password = ((PasswordBox)sender).Password;
        }
    }
}
