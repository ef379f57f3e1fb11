/*
 * Code-behind for a user control whose only logic opens the color matching window from a menu
 * item.
 */
using System.Windows;
using System.Windows.Controls;
using Prism.Commands;
using MultiCameraController.ViewModels;

namespace MultiCameraController.Views
{
    /// <summary>
    /// UserArea.xaml の相互作用ロジック
    /// </summary>
    public partial class UserArea : UserControl
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public UserArea()
        {
            InitializeComponent();
        }

        /// <summary>
        /// カラーマッチング画面を開く
        /// </summary>
        private void ColorMatchingMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Each click shows a new modeless window. Its owner is the window that hosts this
            // control, so it stays in front of that window.
            new ColorMatching { Owner = Window.GetWindow(this) }.Show();
        }
    }
}
