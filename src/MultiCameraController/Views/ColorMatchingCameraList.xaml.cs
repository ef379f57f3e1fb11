/*
 * Code-behind for the color matching camera list; it only loads the XAML content, with no logic.
 */
using System.Windows.Controls;

namespace MultiCameraController.Views
{
    /// <summary>
    /// カラーマッチング画面のカメラリスト部(リファレンスとターゲットの選択)
    /// </summary>
    public partial class ColorMatchingCameraList : UserControl
    {
        public ColorMatchingCameraList()
        {
            InitializeComponent();
        }
    }
}
