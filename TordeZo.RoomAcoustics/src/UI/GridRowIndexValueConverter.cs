/*
 * Sets a row's visibility from a parameter of the form "index_position". An index outside the
 * inclusive start to end range collapses the row. Inside the range the row is visible, except that
 * on the last item with a position other than 1 it is hidden but keeps its space. Unmatched input
 * leaves the row visible.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TordeZo.RoomAcoustics.UI
{
    public sealed class GridRowIndexValueConverter : IMultiValueConverter
    {
        //values[0] = Start Index
        //values[1] = End Index
        //values[2] = IsLastItem
        //parameter = Index_Position
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
                return Visibility.Visible;

            if (values.Length != 3)
                return Visibility.Visible;

            if (values[0] is int && values[1] is int && values[2] is bool)
            {
                var start = (int)values[0];
                var end = (int)values[1];
                var isLastItem=(bool)values[2];
                // A parameter of "3_2" gives index 3 and position 2. A parameter without an
                // underscore makes IndexOf return -1, and Substring then throws.
                var index = int.Parse(parameter.ToString().Substring(0, parameter.ToString().IndexOf("_")));
                var position = int.Parse(parameter.ToString().Substring(parameter.ToString().IndexOf("_")+1));
                return (index >= start && index <= end) ? (position!=1 && isLastItem) ? Visibility.Hidden : Visibility.Visible : Visibility.Collapsed;
            }
            return Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
