/*
 * Holds rating results for display. A RatingValue is one line with a text value, a nullable pass
 * flag and a note, and RatingValues groups such lines under a title. Every setter goes through
 * SetProperty from BindableBase.
 */
namespace TordeZo.RoomAcoustics.Core
{
    using System.Collections.Generic;
    using Mvvm;

    public class RatingValue : BindableBase
    {
        private string _value;

        public string Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        private bool? _passed;

        /// <summary>
        /// Nullable, so the flag can hold true, false or no value at all.
        /// </summary>
        public bool? Passed
        {
            get => _passed;
            set => SetProperty(ref _passed, value);
        }

        private string _note;

        public string Note
        {
            get => _note;
            set => SetProperty(ref _note, value);
        }

        public RatingValue() { }
    }

    public class RatingValues : BindableBase
    {
        private string _title;

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        private List<RatingValue> _lines;

        /// <summary>
        /// Adding to or removing from this list does not pass through the setter; only assigning a
        /// whole new list does.
        /// </summary>
        public List<RatingValue> Lines
        {
            get => _lines;
            set => SetProperty(ref _lines, value);
        }

        public RatingValues(string title, List<RatingValue> lines)
        {
            Title = title;
            Lines = lines;
        }
    }
}
