/*
 * Shows a nullable double bound with a format string as text: "NaN" for a not-a-number value,
 * otherwise the result of ToNtiString with that format. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using TordeZo.RoomAcoustics.Core;

namespace TordeZo.RoomAcoustics.UI
{
    public sealed class DoubleWithFormatValueConverter : IMultiValueConverter
    {
        //values[0] = value
        //values[1] = format
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
                return Binding.DoNothing;

            if (values.Length != 2)
                return Binding.DoNothing;

            // A null first value also fails the double? test, so an unset value shows as empty
            // text and v.Value below cannot throw.
            if (!(values[0] is double?) || !(values[1] is string))
                return string.Empty;
            
            double? v = (double?)values[0];
            var format =(string) values[1];

            return double.IsNaN(v.Value) ? "NaN" : v.Value.ToNtiString(format);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
