/*
 * Declares an attached bool property IsOn, default false, that any DependencyObject can carry.
 * Setting it has no effect except for code or markup that reads it.
 */
using System.Windows;

namespace MultiCameraController.Views.Extentions
{
    public static class OnOffExtension
    {
        public static readonly DependencyProperty IsOnProperty =
        DependencyProperty.RegisterAttached(
        "IsOn",           //プロパティ名
        typeof(bool),     //プロパティの型
        typeof(OnOffExtension),   //プロパティの持ち主
        new PropertyMetadata(false)); //デフォルト値
        /// <summary>
        /// The Get/Set name pattern is what lets XAML use the attached syntax OnOffExtension.IsOn.
        /// </summary>
        public static bool GetIsOn(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsOnProperty);
        }

        public static void SetIsOn(DependencyObject obj, bool value)
        {
            obj.SetValue(IsOnProperty, value);
        }
    }
}
