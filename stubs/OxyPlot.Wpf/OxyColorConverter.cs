// Stand-in for OxyPlot.Wpf (not served by the package registry): the converter of an OxyColor into
// a WPF brush.
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace OxyPlot.Wpf
{
    public class OxyColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is OxyColor color))
                return null;
            var wpfColor = Color.FromArgb(color.A, color.R, color.G, color.B);
            return targetType == typeof(Color) ? (object)wpfColor : new SolidColorBrush(wpfColor);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var color = value is SolidColorBrush brush ? brush.Color : value is Color c ? c : Colors.Transparent;
            return OxyColor.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
