using System;
using System.ComponentModel;
using System.Linq;
using TordeZo.RoomAcoustics.Core.Mvvm;
using TordeZo.RoomAcoustics.Core.Properties;

namespace TordeZo.RoomAcoustics.Core
{
    /// <summary>
    /// Editable tolerance set.
    /// </summary>
    public class ToleranceSetObject : BindableBase, IEditableObject
    {
        private string _name;
        private ToleranceObject _high;
        private ToleranceObject _low;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToleranceSetObject"/> class.
        /// </summary>
        public ToleranceSetObject()
        {
            // Both sides start with every band NaN, so a new set validates as true until values
            // are entered.
            High = new ToleranceObject(ToleranceType.High);
            Low = new ToleranceObject(ToleranceType.Low);
        }

        private ToleranceSetObject _copy;

        /// <summary>
        /// Gets or sets the name of the tolerance set.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        /// <summary>
        /// Gets the tolerance above data.
        /// </summary>
        /// <value>The high.</value>
        public ToleranceObject High
        {
            // Unlike Name, High and Low raise no PropertyChanged when replaced.
            get => _high;
            set => _high = value;
        }

        /// <summary>
        /// Gets the tolerance below data.
        /// </summary>
        /// <value>The low.</value>
        public ToleranceObject Low
        {
            get => _low;
            set => _low = value;
        }

        /// <summary>
        /// Validates this instance and returns whether or not the data is valid.
        /// </summary>
        /// <returns><c>true</c> if the data is valid; <c>false</c> if an Error exists.</returns>
        public bool Validate()
        {
            // Only bands present in both arrays are compared. Comparisons with NaN are false, so
            // an unset band on either side never makes the set invalid; equal limits are valid and
            // empty arrays give true.
            for (int i = 0; i < Math.Min(High.Values.Length, Low.Values.Length); i++)
            {
                if (High.Values[i] < Low.Values[i])
                    return false;
            }

            return true;
        }

        #region IEditableObject

        /// <inheritdoc />
        public void BeginEdit()
        {
            // This copy only holds the old name; band values are snapshotted by High and Low,
            // which keep their own copies.
            _copy = new ToleranceSetObject();
            _copy._name = Name;
            High.BeginEdit();
            Low.BeginEdit();
        }

        /// <inheritdoc />
        public void CancelEdit()
        {
            if (_copy != null)
            {
                // Restored through the setter so PropertyChanged fires if the name differs.
                // Without a prior BeginEdit nothing is restored.
                Name = _copy._name;
                High.CancelEdit();
                Low.CancelEdit();
            }

            _copy = null;
        }

        /// <inheritdoc />
        public void EndEdit()
        {
            // Only the name snapshot is dropped; the snapshots inside High and Low stay until
            // their next BeginEdit or CancelEdit.
            _copy = null;
        }

        #endregion
    }

    /// <summary>
    /// Editable tolerance object.
    /// </summary>
    public class ToleranceObject : BindableBase, IEditableObject
    {
        private readonly double[] _values;
        private readonly ToleranceType _type;
        private ToleranceObject _copy;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToleranceObject" /> class.
        /// </summary>
        public ToleranceObject()
        {
            // Bands start at 0 here, not NaN, and the type is default(ToleranceType), which is
            // High.
            _values = new double[Const.Frequencies.Count];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToleranceObject" /> class.
        /// </summary>
        /// <param name="type">The type of tolerance.</param>
        public ToleranceObject(ToleranceType type)
        {
            _type = type;
            _values = new double[Const.Frequencies.Count];
            // NaN marks a band with no limit yet, which Validate never reports as invalid.
            for (int index = 0; index < Const.Frequencies.Count; index++)
                _values[index] = double.NaN;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToleranceObject" /> class.
        /// </summary>
        /// <param name="dto">The <see cref="ToleranceDto" />.</param>
        /// <param name="type">The <see cref="ToleranceType" />.</param>
        public ToleranceObject(ToleranceDto dto, ToleranceType type)
        {
            _type = type;

            // A null DTO leaves _values null, so Values and ToToleranceDto then return null and
            // the indexer and edit methods throw.
            if (dto == null)
            {
                return;
            }

            // The DTO's array is used as is, not copied: edits through this object change it, and
            // its length need not equal Const.Frequencies.Count.
            _values = dto.Values;
        }

        /// <summary>
        /// Converts this object to <see cref="ToleranceDto" />.
        /// </summary>
        /// <value>The <see cref="ToleranceDto" />.</value>
        public ToleranceDto ToToleranceDto => new ToleranceDto {Values = _values};

        /// <summary>
        /// Gets the type of tolerance.
        /// </summary>
        /// <value>
        /// The type of tolerance.
        /// </value>
        public ToleranceType Type => _type;

        /// <summary>
        /// Gets the <see cref="System.Double"/> at the specified index.
        /// </summary>
        /// <value>The <see cref="System.Double"/>.</value>
        /// <param name="i">The index.</param>
        /// <returns>The value at the corresponding index.</returns>
        public double this[int i]
        {
            get => _values[i];
            set
            {
                _values[i] = value;
                // "Item[]" is the name WPF listens to for indexer bindings. Writes straight into
                // Values raise no notification.
                OnPropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <value>The values.</value>
        public double[] Values => _values;

        /// <summary>
        /// Gets the name of this tolerance object.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name => _type.TypeToString();

        #region IEditableObject

        /// <summary>
        /// Begins the edit.
        /// </summary>
        public void BeginEdit()
        {
            // The snapshot has Const.Frequencies.Count bands, so this CopyTo throws if _values is
            // longer and the one in CancelEdit throws if it is shorter.
            _copy = new ToleranceObject(_type);
            _values.CopyTo(_copy._values, 0);
        }

        /// <summary>
        /// Cancels the edit.
        /// </summary>
        public void CancelEdit()
        {
            if (_copy != null)
            {
                // Copying back into the same array keeps every holder of Values, and any DTO built
                // from it, in step with the restore.
                _copy._values.CopyTo(_values, 0);
                OnPropertyChanged("Item[]");
            }

            _copy = null;
        }

        /// <summary>
        /// Ends the edit.
        /// </summary>
        public void EndEdit()
        {
            _copy = null;
        }

        #endregion
    }

    /// <summary>
    /// Defines the tolerance types.
    /// </summary>
    public enum ToleranceType
    {
        /// <summary>
        /// The upper tolerance.
        /// </summary>
        High,

        /// <summary>
        /// The lower tolerance.
        /// </summary>
        Low
    }

    /// <summary>
    /// Defines extension methods for <see cref="ToleranceType"/>.
    /// </summary>
    public static class ToleranceTypes
    {
        /// <summary>
        /// Returns the user friendly string for this tolerance type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>The user friendly string.</returns>
        public static string TypeToString(this ToleranceType type)
        {
            // Returns localized resource text; values outside the enum throw.
            switch (type)
            {
                case ToleranceType.High:
                    return Resources.Enum_ToleranceType_High;
                case ToleranceType.Low:
                    return Resources.Enum_ToleranceType_Low;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }
    }
}
