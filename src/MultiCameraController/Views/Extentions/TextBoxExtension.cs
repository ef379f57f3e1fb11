/*
 * Declares two attached bool properties, Changed and IsError, both default false. Despite the
 * class name, they accept any DependencyObject, not only text boxes. They register no change
 * callbacks, so setting one only stores the flag for styles or code that read it.
 */
using System.Windows;

namespace MultiCameraController.Views.Extentions
{
    public static class TextBoxExtension // class name
    {
        /// <summary>
        /// The getter and setter below follow the GetChanged/SetChanged pattern required for XAML
        /// attached syntax.
        /// </summary>
        public static readonly DependencyProperty ChangedProperty = // dependency property
        DependencyProperty.RegisterAttached(
        "Changed",           //プロパティ名
        typeof(bool),     //プロパティの型
        typeof(TextBoxExtension),   //プロパティの持ち主
        new PropertyMetadata(false)); //デフォルト値
        public static bool GetChanged(DependencyObject obj) // getter
        {
            return (bool)obj.GetValue(ChangedProperty);
        }

        public static void SetChanged(DependencyObject obj, bool value) // setter
        {
            obj.SetValue(ChangedProperty, value);
        }

        /// <summary>
        /// IsError works the same way as Changed, with the same default and no callback.
        /// </summary>
        public static readonly DependencyProperty IsErrorProperty =
        DependencyProperty.RegisterAttached(
        "IsError",           //プロパティ名
        typeof(bool),     //プロパティの型
        typeof(TextBoxExtension),   //プロパティの持ち主
        new PropertyMetadata(false)); //デフォルト値
        public static bool GetIsError(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsErrorProperty);
        }

        public static void SetIsError(DependencyObject obj, bool value)
        {
            obj.SetValue(IsErrorProperty, value);
        }
    }
}
