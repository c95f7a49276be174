namespace TordeZo.RoomAcoustics.Core
{
    /// <summary>
    /// Object for transferring data tolerance to the DataManager class.
    /// </summary>
    public class DataToleranceObject
    {
        /// <summary>
        /// Plain holder with no notification or validation; Name, High and Low may each be null,
        /// and ToleranceObject treats a null DTO as having no values.
        /// </summary>
        private string _name;
        private ToleranceDto _high;
        private ToleranceDto _low;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="DataToleranceObject"/> class.
        /// </summary>
        public DataToleranceObject()
        {
        }

        /// <summary>
        /// Gets or sets the name of the tolerance set.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get => _name;
            set => _name = value;
        }

        /// <summary>
        /// Gets the tolerance above data.
        /// </summary>
        /// <value>The high.</value>
        public ToleranceDto High
        {
            get => _high;
            set => _high = value;
        }

        /// <summary>
        /// Gets the tolerance below data.
        /// </summary>
        /// <value>The low.</value>
        public ToleranceDto Low
        {
            get => _low;
            set => _low = value;
        }
    }

    /// <summary>
    /// Data transfer object holding tolerance values.
    /// </summary>
    public class ToleranceDto
    {
        /// <summary>
        /// Null until assigned. ToleranceObject wraps this very array rather than copying it, so
        /// the band count is whatever the array holds.
        /// </summary>
        private double[] _values;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ToleranceDto"/> class.
        /// </summary>
        public ToleranceDto()
        {
        }

        /// <summary>
        /// Gets or sets the values of the frequency bands.
        /// </summary>
        /// <value>The frequency band values.</value>
        public double[] Values
        {
            get
            {
                return _values;
            }
            set { _values = value; }
        }
    }
}
