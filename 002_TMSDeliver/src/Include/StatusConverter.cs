/*
 * Turns a bound status value into localized text using the key "Lang.Status." + ConverterParameter
 * + "." + value. Parameter "Order" with value 10 gives "Lang.Status.Order.10", the same key
 * OrderStatus uses.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace TMS.Deliver.Include
{
    public class StatusConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Status(parameter.ToString(), value);
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public static string Status(string type, object value)
        {
            if (value != null && value != System.DBNull.Value)
            {
                return Language.Get("Lang.Status." + type + "." + value);
            }
            // Null and DBNull give null.
            return value as string;
        }
    }
}
