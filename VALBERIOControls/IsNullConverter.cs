/*
 * Binding converter that turns any bound value into true when it is null and false otherwise; it
 * works for one-way bindings only.
 */
using System;
using System.Windows.Data;

namespace VALBERIO.Controls
{
    public class IsNullConverter : IValueConverter
    {
        public IsNullConverter()
        {

        }
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return (value == null);
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back throws, so a TwoWay or OneWayToSource binding using this converter
            // fails here.
            throw new InvalidOperationException("IsNullConverter can only be used OneWay");
        }
    }
}
