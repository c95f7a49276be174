/*
 * Floating-point variant of ValueBox, where StringFormat both formats the display and sets how
 * many decimals typed and wheeled values are rounded to. The base control's lost-focus and wheel
 * handlers call the ParseInsertedText and WheelValue overrides, and value changes call
 * UpdateTextBox. With UseEmptyString set, an empty text box stands for EmptyStringValue in both
 * directions. Changing StringFormat re-rounds Value and refreshes the text.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace TordeZo.RoomAcoustics.UI
{
    [TemplatePart(Name="PART_TextBox", Type=typeof(TextBoxRange))]
	[DefaultProperty("Value")]
    public class DoubleBox : ValueBox
    {
        #region Properties

        /// <summary>
        /// The default "F1" means one decimal, which matches the 0.1 SmallChange set in the static
        /// constructor.
        /// </summary>
        public static readonly DependencyProperty StringFormatProperty = DependencyProperty.Register("StringFormat", typeof(string), typeof(DoubleBox), new FrameworkPropertyMetadata("F1", FrameworkPropertyMetadataOptions.AffectsRender, StringFormatChangedCallback));
        public string StringFormat
        {
            get { return (string)GetValue(StringFormatProperty); }
            set 
			{ 
				SetValue(StringFormatProperty, value);
			}
		}
        
        private static void StringFormatChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
	        if (!(dependencyObject is DoubleBox box)) return;

            // A value of 2.25 with "F1" becomes 2.3, because midpoints round away from zero.
            var roundedValue = Math.Round(box.Value, box.DecimalsAfterComma, MidpointRounding.AwayFromZero);
            // Setting Value refreshes the text through OnValueChanged, while the UpdateTextBox
            // call below covers a format change that leaves the value as it is.
            if (roundedValue != box.Value)
                box.Value = roundedValue;

            box.UpdateTextBox();
        }

        /// <summary>
        /// When true, EmptyStringValue is shown as empty text, and clearing the text sets Value to
        /// EmptyStringValue.
        /// </summary>
        public static readonly DependencyProperty UseEmptyStringProperty = DependencyProperty.Register("UseEmptyString", typeof(bool), typeof(DoubleBox), new PropertyMetadata(false));
        public bool UseEmptyString
        {
            get { return (bool)GetValue(UseEmptyStringProperty); }
            set
            {
                SetValue(UseEmptyStringProperty, value);
            }
        }

        public static readonly DependencyProperty EmptyStringValueProperty = DependencyProperty.Register("EmptyStringValue", typeof(double), typeof(DoubleBox), new PropertyMetadata(0d));
        public double EmptyStringValue
        {
            get { return (double)GetValue(EmptyStringValueProperty); }
            set
            {
                SetValue(EmptyStringValueProperty, value);
            }
        }
        #endregion

        private int DecimalsAfterComma
        {
            // Counts the characters after the first ".", so "0.00" gives 2. A format without "."
            // gives the precision after its letter, so "F1" gives 1 and "N0" or "0" gives 0.
            get
            {
                var dot = StringFormat.IndexOf(".", StringComparison.InvariantCulture);
                return dot >= 0 ? StringFormat.Substring(dot + 1).Length : int.TryParse(StringFormat.Substring(1), out var precision) ? precision : 0;
            }
        }
        #region Constructor

        static DoubleBox()
        {
            SmallChangeProperty.OverrideMetadata(typeof(DoubleBox), new FrameworkPropertyMetadata(0.1, FrameworkPropertyMetadataOptions.AffectsMeasure));
        }
		#endregion

        #region Methods

        protected override void UpdateTextBox()
		{
            if (_textBox == null) return;
            
            // Uses exact equality, so only the exact EmptyStringValue shows as empty.
            _textBox.Text = UseEmptyString && Value == EmptyStringValue ? string.Empty : Value.ToString(StringFormat);
        }

        protected override double WheelValue(int delta)
		{
            double textBoxValue;
            try
            {
                // Text that fails to parse falls back to the current Value.
                textBoxValue = Math.Round(double.Parse(_textBox.Text), DecimalsAfterComma, MidpointRounding.AwayFromZero);
            }
            catch (Exception)
            {
                textBoxValue = Value;
            }

            // Holding Shift steps by LargeChange, otherwise by SmallChange, so "2.3" stepped up
            // once by 0.1 gives about 2.4 before the caller clamps it.
            return textBoxValue + (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift) ? LargeChange : SmallChange) * delta;
        }

        protected override void ParseInsertedText()
        {
            try
            {
                // Checked before parsing because empty text does not parse. This value is assigned
                // without clamping.
                if (UseEmptyString && _textBox.Text == string.Empty)
                {
                    Value = EmptyStringValue;
                    return;
                }
                var roundedValue = Math.Round(double.Parse(_textBox.Text), DecimalsAfterComma, MidpointRounding.AwayFromZero);
                // An unchanged rounded value leaves Value alone, so the lost-focus handler then
                // rewrites the text in the current format.
                if (roundedValue == Value)
                    return;
                // Clamped into the range, and a parse failure leaves Value as it was.
                Value = Math.Max(Minimum, Math.Min(Maximum, roundedValue));
            }
            catch (Exception)
            {
                //ignore, because no value is no change
            }
        }
        #endregion
    }
}
