/*
 * Code-behind for the color matching camera manager; it only loads the XAML content, with no
 * logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// カラーマッチング画面のカメラ管理部(画像の読み込み、カメラからの取り込み、全削除)
    /// </summary>
    public partial class ColorMatchingCameraManager : UserControl
    {
        public ColorMatchingCameraManager()
        {
            InitializeComponent();
        }
    }
}
