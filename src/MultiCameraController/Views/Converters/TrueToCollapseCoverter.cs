/*
 * Converts a bool to a grid length: true gives a zero width that hides the column, and false gives
 * the configured Length.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace MultiCameraController.Views.Converters
{
    public class TrueToCollapseCoverter : IValueConverter
    {
        /// <summary>
        /// isUse==Trueの場合に非表示にする場合の列幅
        /// </summary>
        public GridLength Length { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast expects a bool; the Length that false returns is the one set on the
            // converter instance.
            return (bool)value ? new GridLength(0.0) : Length;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new NotImplementedException();
        }
    }
}
