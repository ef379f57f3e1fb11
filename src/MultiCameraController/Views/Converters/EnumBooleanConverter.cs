using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace MultiCameraController.Views.Converters
{
   /// <summary>
   /// Returns true when the bound value equals the converter parameter after the parameter is
   /// converted to the bound value's type; ConvertBack returns the parameter's value only for true.
   /// </summary>
   public class EnumBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Converting the value.
        /// </summary>

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) //If the value is null, exiting the function returning the unset value.
            {
                return DependencyProperty.UnsetValue;
            }
            if (targetType == null) //Being the target type equal to null, exiting the function returning the unset value.
            {
                return DependencyProperty.UnsetValue;
            }
            if (parameter == null) //When parameter have a null value , exiting the function returing the unset value.
            {
                return DependencyProperty.UnsetValue;
            }

            // The converter comes from the runtime type of the bound value, so a string parameter,
            // such as an enum member name, is parsed into that type before comparing.
            var Comp = TypeDescriptor.GetConverter(value.GetType());  //Getting the convert type from the object referered by the value
            if (!Comp.CanConvertFrom(parameter.GetType()))
            {
                return DependencyProperty.UnsetValue;
            }

            //Trying to convert the value from the type to the current
            
            try
            {
                // Invariant culture keeps parsing of the parameter independent of the UI culture.
                var Converted = Comp.ConvertFrom(null, CultureInfo.InvariantCulture, parameter);

                return value.Equals(Converted); //Ending the conversion returning the current value.
            }
            catch (FormatException)
            { //Catch format exception,  exiting the function returning the unset value.           
                // Only FormatException is caught; any other exception from ConvertFrom propagates
                // to the binding.
                return DependencyProperty.UnsetValue;
            }
        }//END CONVERT
        /// <summary>
        /// Converting  the value back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter == null) //If parameter is equal to null
            {
                throw new ArgumentNullException("parameter");
            }
            //Check the value of the object
            if (value is Boolean)
            {
                var bolVal = (Boolean)value; //Converting the value to boolean

                // Returning UnsetValue for false leaves the source unchanged, so only the control
                // that becomes true writes its value back.
                if (bolVal == false)
                { //If bolVal is equal to false, exiting the function returning the unset value.
                    return DependencyProperty.UnsetValue;
                }
                //Converting the targetType to the value of the type passed as parameter
                var Comp = TypeDescriptor.GetConverter(targetType);
                // Here the converter comes from targetType, the source property's type, rather
                // than from a runtime value as in Convert.
                if (!Comp.CanConvertFrom(parameter.GetType()))
                { //If the converter type is !CanConvertFrom returning the unset value.
                    return DependencyProperty.UnsetValue;
                }

                try //If conversion type is possible, try to do this is if it is possible
                {
                    var ConvertBack = Comp.ConvertFrom(null, CultureInfo.InvariantCulture, parameter);
                    return ConvertBack; //Returning the value converted

                }
                catch (FormatException)
                { //Catch format exception,  exiting the function returning the unset value.
                    return DependencyProperty.UnsetValue;
                }
            }
            return DependencyProperty.UnsetValue;
        }//END ConvertBack method
    }//END CLASS
}
