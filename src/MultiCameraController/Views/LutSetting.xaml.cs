/*
 * Code-behind for the LUT settings part that runs the view model's LoadCommand on every Loaded
 * event, which WPF raises again if the control is put back into the tree.
 */
using System.Windows;
using System.Windows.Controls;
using MultiCameraController.ViewModels;

namespace MultiCameraController.Views
{
    /// <summary>
    /// LUT生成・シミュレーション設定
    /// </summary>
    public partial class LutSetting : UserControl
    {
        public LutSetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 表示したらチャートの大きさと矩形の幅をストアへ送る
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ((LutSettingViewModel)DataContext).LoadCommand.Execute();
        }
    }
}
