/*
 * Turns a frequency index, passed as the converter parameter, into a column width. The width is 50
 * when the index lies within the bound start and end indices, both ends included, and 0 otherwise.
 * Any missing or non-int input also gives 0.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TordeZo.RoomAcoustics.UI
{
    public sealed class GridLengthFrequencyIndexValueConverter : IMultiValueConverter
    {
        private readonly GridLength _zero;
        private readonly GridLength _fifty;
        public GridLengthFrequencyIndexValueConverter()
        {
            _zero = new GridLength(0);
            _fifty = new GridLength(50);
        }

        //values[0] = Start Index
        //values[1] = End Index
        //parameter = Frequency index
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
                return _zero;

            if (values.Length != 2)
                return _zero;            

            if (values[0] is int && values[1] is int)
            {
                var start=(int)values[0];
                var end =(int)values[1];
                // The parameter must parse as an integer. With start 2 and end 5, a parameter of
                // "5" gives 50 and "6" gives 0.
                var indice=int.Parse(parameter.ToString());
                return (indice >= start && indice <= end) ? _fifty : _zero;
            }
            return _zero;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
