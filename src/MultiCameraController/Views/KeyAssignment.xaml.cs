/*
 * Code-behind for the key assignment tab that calls NotifyFocusLost on the row view model behind a
 * key text box when that box loses focus; the casts throw for any other sender or DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using MultiCameraController.ViewModels;

namespace MultiCameraController.Views
{
    /// <summary>
    /// キーアサイン(操作設定ウィンドウのタブ)
    /// </summary>
    public partial class KeyAssignment : UserControl
    {
        public KeyAssignment()
        {
            InitializeComponent();
        }

        /// <summary>
        /// キーの入力欄からフォーカスが外れたことを行に知らせる
        /// </summary>
        private void OnKeyTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            ((ObservableFunctionKeyAssignment)((TextBox)sender).DataContext).NotifyFocusLost();
        }
    }
}
