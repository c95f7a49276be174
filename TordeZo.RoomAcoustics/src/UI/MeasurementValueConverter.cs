/*
 * Builds a label "frequency Hz: value unit" for one band. With a Measurement, the value goes
 * through ToNtiString with the measurement's Unit. The frequency list is Const.Frequencies when
 * the data length equals its count, and Const.OctaveFrequencies otherwise. Without a Measurement,
 * the value is labelled dB. Any failure returns Binding.DoNothing.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using TordeZo.RoomAcoustics.Core;

namespace TordeZo.RoomAcoustics.UI
{
    public sealed class MeasurementValueConverter : IMultiValueConverter
    {
        //values[0] = Frequency index
        //values[1] = Value
        //values[2] = Measurement
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
                return Binding.DoNothing;

            if (values.Length != 3)
                return Binding.DoNothing;


            try
            {
                // The index arrives as a boxed double and is truncated, so 3.0 becomes 3. A null
                // or non-double value throws here.
                var index = (int)((double)values[0]);
                var bandValue = (double)values[1];
                var measurement = values[2] as Measurement;

                if(measurement!=null)
                {
                    var val = bandValue.ToNtiString(measurement.Unit);
                    var frequencies = measurement.Data.Length == Const.Frequencies.Count ? Const.Frequencies : Const.OctaveFrequencies;
                    
                    return string.Format("{0} Hz: {1} {2}", frequencies[index], val, measurement.Unit);
                }
                // Without a measurement, the frequency always comes from Const.Frequencies. The
                // format "0.#" drops a trailing zero, so 12 shows as "12".
                var value=double.IsNaN(bandValue) ? "NaN" : bandValue.Round(1).ToString("0.#");                
                return $"{Const.Frequencies[index]} Hz: {value} dB";                
            }
            catch (Exception)
            {
                // Bad casts and an index past the end of the frequency list both end here.
                return Binding.DoNothing;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
