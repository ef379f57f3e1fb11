/*
 * Converts a bool to Visibility.Visible or Visibility.Hidden and back; unlike Collapsed, Hidden
 * keeps the element's layout space.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace MultiCameraController.Views.Converters
{
    /// <summary>
    /// BooleanをVisibilityに変換するコンバーター
    /// Visibility.HiddenまたはVisibility.Visibleに変換する
    /// </summary>
    public class BooleanToVisibilityVisibleHiddenConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // VisibilityかBooleanにキャスト不可だった場合はfalseを適当に返しておく
            if (!(value is bool)) return false;

            // Visibilityに変換
            var boolValue = (bool)value;
            // true gives Visible and false gives Hidden, so a hidden element still reserves its
            // size.
            return (boolValue ? Visibility.Visible : Visibility.Hidden);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // VisibilityかBooleanにキャスト不可だった場合はfalseを適当に返しておく
            if (!(value is Visibility)) return false;

            // Boolに変換
            var visibilityValue = (Visibility)value;
            // Only Visible maps back to true; Hidden and Collapsed both give false.
            return visibilityValue == Visibility.Visible;
        }
    }
}
