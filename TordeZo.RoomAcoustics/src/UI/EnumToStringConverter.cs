using System;
using System.Globalization;
using System.Windows.Data;
using TordeZo.RoomAcoustics.Core.Properties;

namespace TordeZo.RoomAcoustics.UI
{
    /// <summary>
    /// The text of an enum value: the resource Enum_&lt;Type&gt;_&lt;Member&gt; of the program, or
    /// else of the core.
    /// </summary>
    public sealed class EnumToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Enum enumValue))
                return value?.ToString() ?? string.Empty;
            return Properties.Resources.ResourceManager.GetString($"Enum_{enumValue.GetType().Name}_{enumValue}", Properties.Resources.Culture)
                   ?? EnumResources.GetValue(enumValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A menu item of a group of which one is checked; MainView checks the one of the current view.
    /// </summary>
    public class RadioMenuItem : System.Windows.Controls.MenuItem
    {
    }

    public enum Rt60Iso354FrequencyRange
    {
        Range100To5000,
        Range50To10000
    }

    public static class Rt60Iso354FrequencyRanges
    {
        public static string FrequencyRangeToString(Rt60Iso354FrequencyRange frequencyRange)
        {
            return (string)new EnumToStringConverter().Convert(frequencyRange, typeof(string), null, CultureInfo.CurrentCulture);
        }
    }
}
