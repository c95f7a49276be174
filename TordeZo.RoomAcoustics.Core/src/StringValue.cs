/*
 * Holds a display label, split into main text and subscript, together with a number. It derives
 * from BindableBase, and each setter goes through SetProperty.
 */
using TordeZo.RoomAcoustics.Core.Mvvm;

namespace TordeZo.RoomAcoustics.Core 
{
    public class StringValue : BindableBase
    {
        private string _text;
        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        private string _subscript;
        public string Subscript
        {
            get => _subscript;
            set => SetProperty(ref _subscript, value);
        }

        private double _value;
        public double Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        /// <summary>
        /// Writes the backing fields directly, so construction does not pass through SetProperty
        /// the way later assignments do.
        /// </summary>
        public StringValue(string text, string subscript, double value)
        {
            _text = text;
            _subscript = subscript;
            _value = value;
        }
    }
}
