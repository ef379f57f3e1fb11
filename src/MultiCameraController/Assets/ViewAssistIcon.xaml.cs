/*
 * WPF UserControl code-behind in which the constructor does nothing but load the XAML markup via
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace MultiCameraController.Assets
{
    /// <summary>
    /// ViewAssistIcon.xaml の相互作用ロジック
    /// </summary>
    public partial class ViewAssistIcon : UserControl
    {
        public ViewAssistIcon()
        {
            InitializeComponent();
        }
    }
}
