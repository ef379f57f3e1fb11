/*
 * Turns an int into a bool by comparing it with a number passed as the converter parameter, and
 * turns true back into that number.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace MultiCameraController.Views.Converters
{
    public class IntToBooleanConverter : DependencyObject, IValueConverter
    {
        /// <summary>
        /// This is the upper bound for the parameter and defaults to 9. The class derives from
        /// DependencyObject so that markup can set or bind it.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
        DependencyProperty.Register(
        nameof(Maximum), typeof(int), typeof(IntToBooleanConverter),
        new PropertyMetadata(9));

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string param = parameter as string;
            int paramValue;
            // A parameter that is missing, not numeric or outside 1..Maximum gives UnsetValue.
            // With the default Maximum, "0" and "10" are rejected, and "3" against a value of 3
            // gives true.
            if (param == null ||
            !int.TryParse(param, out paramValue) ||
            paramValue < 1 || paramValue > Maximum)
            {
                return DependencyProperty.UnsetValue;
            }
            return (paramValue == (int)value);
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string param = parameter as string;
            // false gives UnsetValue, so nothing is written back. true returns the parsed
            // parameter without the range check that Convert applies.
            if (param == null || (bool)value == false)
            {
                return DependencyProperty.UnsetValue;
            }
            return int.Parse(param);
        }
    }
}
