namespace TordeZo.RoomAcoustics.Core
{
    /// <summary>
    /// A row of the results table: one band with the values of the four result slots.
    /// </summary>
    public class FrequencyValue
    {
        public double Frequency { get; }
        public double? Value { get; }
        public double? SecondValue { get; }
        public double? ThirdValue { get; }
        public double? FourthValue { get; }
        public bool HasBottomSeparator { get; }

        public FrequencyValue(double frequency, double? value, double? secondValue, double? thirdValue, double? fourthValue, bool hasBottomSeparator)
        {
            Frequency = frequency;
            Value = value;
            SecondValue = secondValue;
            ThirdValue = thirdValue;
            FourthValue = fourthValue;
            HasBottomSeparator = hasBottomSeparator;
        }
    }

    /// <summary>
    /// The single value of each result slot over a frequency range.
    /// </summary>
    public class FrequencyRangeValue
    {
        public double FromFrequency { get; }
        public double ToFrequency { get; }
        public double Value { get; }
        public double SecondValue { get; }
        public double ThirdValue { get; }
        public double FourthValue { get; }

        public FrequencyRangeValue(double fromFrequency, double toFrequency, double value, double secondValue, double thirdValue, double fourthValue)
        {
            FromFrequency = fromFrequency;
            ToFrequency = toFrequency;
            Value = value;
            SecondValue = secondValue;
            ThirdValue = thirdValue;
            FourthValue = fourthValue;
        }
    }

    /// <summary>
    /// A named value of each result slot, printed below the results table.
    /// </summary>
    public class ExtendedDataValues
    {
        public string Type { get; }
        public double Value { get; }
        public double SecondValue { get; }
        public double ThirdValue { get; }
        public double FourthValue { get; }

        public ExtendedDataValues(string type, double value, double secondValue, double thirdValue, double fourthValue)
        {
            Type = type;
            Value = value;
            SecondValue = secondValue;
            ThirdValue = thirdValue;
            FourthValue = fourthValue;
        }
    }
}
