/*
 * Turns a bound value into its localized enum text by building the key "Lang.Enum." +
 * ConverterParameter + "." + value. For parameter "Kind" and value 2 the key is
 * "Lang.Enum.Kind.2".
 */
using System;
using System.Windows.Data;

namespace TMS.Deliver.Include
{
    public class EnumConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Enum(parameter.ToString(), value);
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        public static string Enum(string type, object value)
        {
            if (value != null && value != DBNull.Value)
            {
                return Language.Get("Lang.Enum." + type + "." + value);
            }
            // Null and DBNull both yield null here, since neither is a string.
            return value as string;
        }
    }
}
