/*
 * WPF value converters and helpers that turn series, device serial strings, visibility,
 * frequency-range enum values and marked-up text into display values, plus enum value lists for
 * pickers. MeasurementTitleConverter and MathTextConverter work together: a series title, or the
 * title from its Measurement tag, goes through one shared MathTextConverter. That converter parses
 * "^{...}" and "_{...}" groups into superscript and subscript Runs. EnumTextProvider pairs each
 * enum value with the text from EnumToStringConverter as a TextProvider, and can put an "any"
 * entry first. Every converter here is one-way, and ConvertBack throws NotSupportedException.
 */
using TordeZo.RoomAcoustics.Core;
using TordeZo.RoomAcoustics.Properties;
using OxyPlot;
using OxyPlot.Series;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace TordeZo.RoomAcoustics.UI
{
    /// <summary>
    /// Produces the formatted Inline collection for a chart series' legend or label.
    /// </summary>
    public sealed class MeasurementTitleConverter : IValueConverter
    {
        private static readonly MathTextConverter MathTextConverter;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing leaves the target's current value in place instead of clearing it.
            if (!(value is Series series))
                return Binding.DoNothing;

            // The tag is used only when the series has no title of its own, and a tag that is not
            // a Measurement yields DoNothing.
            if (series.Tag != null && string.IsNullOrEmpty(series.Title))
                if (series.Tag is Measurement measurement)
                    return MathTextConverter.Convert(measurement.GetTitle("_"), targetType, parameter, culture);
                else
                    return Binding.DoNothing;

            // Covers a set title or a null tag, and a null title makes MathTextConverter return
            // null.
            return MathTextConverter.Convert(series.Title, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        static MeasurementTitleConverter()
        {
            MathTextConverter = new MathTextConverter();
        }
    }

    public sealed class DeviceSnConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string valueString))
                return value;

            // One of two recognized prefixes picks a label with a trailing space, and any other
            // string gets no label.
            string containing = valueString.StartsWith("NTI-") ? "TordeZo " : valueString.StartsWith("NL-") ? "Outdoor " : string.Empty;
            // The label comes before the original text in parentheses, so "NL-42" becomes "Outdoor
            // (NL-42)" and an unknown serial "X1" becomes "(X1)".
            return string.Format("{0}({1})", containing, value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public sealed class VisibilityToScrollBarVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden and Collapsed both map to a hidden scroll bar.
            return (Visibility)value == Visibility.Visible ? ScrollBarVisibility.Visible : ScrollBarVisibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public sealed class Rt60Iso354FrequencyRangesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return Binding.DoNothing;

            // Any non-null value is cast to Rt60Iso354FrequencyRange, and the shared helper
            // supplies its text.
            return Rt60Iso354FrequencyRanges.FrequencyRangeToString((Rt60Iso354FrequencyRange)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Splits text into Runs, where "^{x}" gives a superscript x, "_{x}" gives a subscript x and
    /// everything else stays plain at the base size.
    /// </summary>
    public sealed class MathTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            var inlines = new ObservableCollection<Inline>();

            // The parameter sets the base font size, and a null parameter uses the default size of
            // a new Run.
            var baseFontSize = !((double?)parameter).HasValue ? new Run().FontSize : (double)parameter;
            // Raised and lowered text is 3 units smaller, so a base size of 12 gives 9.
            var subOrSuperFontSize = baseFontSize - 3;

            string rawText = value.ToString();
            int textPosition = 0;
            while (textPosition < rawText.Length)
            {
                // A "^{" only counts as a group if a "}" follows it, and otherwise it falls
                // through to the plain-text path.
                if (textPosition + 1 < rawText.Length && rawText[textPosition] == '^' &&
                    rawText[textPosition + 1] == '{')
                {
                    // The group ends at the first "}" after the marker.
                    var closingBracketIndex = rawText.IndexOf('}', textPosition);
                    if (closingBracketIndex != -1)
                    {
                        // The two marker characters and the brace are left out: in "m^{2}", the
                        // marker is at 1 and the brace at 4, so this takes "2" and resumes at 5.
                        var superscriptText = rawText.Substring(textPosition + 2, closingBracketIndex - textPosition - 2);
                        textPosition = closingBracketIndex + 1;

                        inlines.Add(new Run
                        {
                            Text = superscriptText,
                            BaselineAlignment = BaselineAlignment.Superscript,
                            FontSize = subOrSuperFontSize
                        });
                        continue;
                    }
                }

                if (textPosition + 1 < rawText.Length && rawText[textPosition] == '_' && rawText[textPosition + 1] == '{')
                {
                    var closingBracketIndex = rawText.IndexOf('}', textPosition);
                    if (closingBracketIndex != -1)
                    {
                        var superscriptText = rawText.Substring(textPosition + 2, closingBracketIndex - textPosition - 2);
                        textPosition = closingBracketIndex + 1;

                        inlines.Add(new Run
                        {
                            Text = superscriptText,
                            BaselineAlignment = BaselineAlignment.Subscript,
                            FontSize = subOrSuperFontSize
                        });
                        continue;
                    }
                }

                // The search starts one past the current position, so a "^" or "_" that did not
                // open a group is taken as plain text and the loop still advances. With "a_b",
                // this gives "a", then "_b".
                var indexOfSpecialChar = rawText.IndexOfAny("^_".ToCharArray(), textPosition + 1);
                string obtainedText;
                if (indexOfSpecialChar == -1)
                {
                    obtainedText = rawText.Substring(textPosition);
                    textPosition = rawText.Length;
                }
                else
                {
                    obtainedText = rawText.Substring(textPosition, indexOfSpecialChar - textPosition);
                    textPosition = indexOfSpecialChar;
                }

                inlines.Add(new Run
                {
                    Text = obtainedText, 
                    FontSize = baseFontSize
                });
            }

            // An empty string gives an empty collection.
            return inlines;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Supplies enum values with display text for bindings such as combo box item sources.
    /// </summary>
    public static class EnumTextProvider
    {
        private static readonly EnumToStringConverter EnumValueToDecriptionConverter;

        public static string GetDescription(object enumValue)
        {
            return EnumValueToDecriptionConverter.Convert(enumValue, enumValue.GetType(), null, null).ToString();
        }

        public static Array GetValues(Type type)
        {
            // Each enum member becomes a TextProvider that holds the value and its converted
            // description.
            return Enum.GetValues(type)
                .Cast<object>()
                .Select(enumValue => new TextProvider<object>(enumValue, EnumValueToDecriptionConverter.Convert(enumValue, type, null, null).ToString()))
                .ToArray();
        }

        public static Array GetValuesAndAny(Type type)
        {
            var values = GetValues(type);

            // The array is one slot longer, so slot 0 holds a null value with the localized "any"
            // text and the members start at 1. A three-member enum gives four entries.
            var resultList = new TextProvider<object>[values.Length + 1];
            resultList[0] = new TextProvider<object>(null, Resources.Text_Any);
            values.CopyTo(resultList, 1);

            return resultList;
        }

        static EnumTextProvider()
        {
            EnumValueToDecriptionConverter = new EnumToStringConverter();
        }
    }

    /// <summary>
    /// Pairs a value with its display text, and ToString returns the text so that controls showing
    /// the item directly show the text.
    /// </summary>
    public class TextProvider<T>
    {
        private T _value;
        public T Value
        {
            get { return _value; }
            private set { _value = value; }
        }

        private string _text;
        public string Text
        {
            get { return _text; }
            private set { _text = value; }
        }

        public TextProvider(T value, string text)
        {
            Value = value;
            Text = text;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
