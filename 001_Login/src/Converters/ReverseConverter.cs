/*
 * Inverts a boolean-like binding value in both directions. Strings equal to "true" or "false"
 * (ignoring case), the ints 0 and 1, and the decimals 0 and 1 are read as a bool, and the negation
 * is returned. Convert and ConvertBack share the same logic, so a two-way binding goes through the
 * same inversion each way. Any other type or value, including null, yields null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Login.Converters
{
    public class ReverseConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            // v stays null unless one of the recognised forms matches. For example, "TRUE"
            // lowercases to "true" and sets v to true, while the int 2 leaves v null.
            bool? v = null;
            if (value is string)
            {
                if ((value as string).ToLower().Equals(bool.TrueString.ToLower()))
                {
                    v = true;
                }
                else if ((value as string).ToLower().Equals(bool.FalseString.ToLower()))
                {
                    v = false;
                }
            }
            else if (value is int)
            {
                // The as int? cast turns the comparison with 0 into a lifted nullable comparison.
                // Only exactly 0 or 1 map to a bool.
                if (value as int? == 0)
                {
                    v = false;
                }
                else if (value as int? == 1)
                {
                    v = true;
                }
            }
            else if (value is decimal)
            {
                if (value as decimal? == 0M)
                {
                    v = false;
                }
                else if (value as decimal? == 1M)
                {
                    v = true;
                }
            }
            // Negates the parsed value, so "True" becomes false and 0 becomes true. Unrecognised
            // input comes back as null rather than as a default bool.
            return v.HasValue ? (!v) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            bool? v = null;
            if (value is string)
            {
                if ((value as string).ToLower().Equals(bool.TrueString.ToLower()))
                {
                    v = true;
                }
                else if ((value as string).ToLower().Equals(bool.FalseString.ToLower()))
                {
                    v = false;
                }
            }
            else if (value is int)
            {
                if (value as int? == 0)
                {
                    v = false;
                }
                else if (value as int? == 1)
                {
                    v = true;
                }
            }
            else if (value is decimal)
            {
                if (value as decimal? == 0M)
                {
                    v = false;
                }
                else if (value as decimal? == 1M)
                {
                    v = true;
                }
            }
            // Same mapping as Convert. The result is always a bool or null, never the source's
            // original string or number type.
            return v.HasValue ? (!v) : null;
        }

        #endregion
    }
}
