/*
 * Numeric entry control built on RangeBase, with a template text box showing Value. Typed text is
 * parsed when the box loses focus, and the mouse wheel steps the value. Both results are clamped
 * into Minimum..Maximum, which default to 0 and 1000. Every value change goes through
 * OnValueChanged, which may snap to an entry from ValidValues before refreshing the text. The
 * virtual UpdateTextBox, WheelValue and ParseInsertedText handle whole numbers and are the points
 * where DoubleBox adds decimals.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace TordeZo.RoomAcoustics.UI
{
	[TemplatePart(Name = "PART_TextBox", Type = typeof(TextBoxRange))]
    [DefaultProperty("Value")]
    public class ValueBox : RangeBase
    {
        #region Members

        protected TextBoxRange _textBox;
        /// <summary>
        /// Cached parse of ValidValues, where null means it is not parsed or the list is empty.
        /// </summary>
        private List<int> _validValues;
        #endregion

        #region Properties

        /// <summary>
        /// Any change to the list string drops the cache so the next value change re-parses it.
        /// </summary>
        public static readonly DependencyProperty ValidValuesProperty = DependencyProperty.Register("ValidValues", typeof(string), typeof(ValueBox), new PropertyMetadata(string.Empty, (d, e) => ((ValueBox)d)._validValues = null));
        #endregion

        #region Constructor

        static ValueBox()
        {
            MinimumProperty.OverrideMetadata(typeof(ValueBox), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));
            MaximumProperty.OverrideMetadata(typeof(ValueBox), new FrameworkPropertyMetadata(1000.0, FrameworkPropertyMetadataOptions.AffectsMeasure));
            ValueProperty.OverrideMetadata(typeof(ValueBox), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));
            SmallChangeProperty.OverrideMetadata(typeof(ValueBox), new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsMeasure));
            LargeChangeProperty.OverrideMetadata(typeof(ValueBox), new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

            EventManager.RegisterClassHandler(typeof(ValueBox), GotFocusEvent, new RoutedEventHandler(OnGotFocus));
            KeyboardNavigation.TabNavigationProperty.OverrideMetadata(typeof(ValueBox), new FrameworkPropertyMetadata(KeyboardNavigationMode.Once));
            KeyboardNavigation.IsTabStopProperty.OverrideMetadata(typeof(ValueBox), new FrameworkPropertyMetadata(false));
            DefaultStyleKeyProperty.OverrideMetadata(typeof (ValueBox), new FrameworkPropertyMetadata(typeof (ValueBox)));
        }

        private static void OnGotFocus(object sender, RoutedEventArgs e)
        {
            var valueBox = (ValueBox) sender;
            if (e.Handled || valueBox._textBox == null)
                return;
            // Focus on the control itself moves to the text box, and focus on the text box selects
            // its contents.
            if (Equals(e.OriginalSource, valueBox))
            {
                valueBox._textBox.Focus();
            }
            else if (Equals(e.OriginalSource, valueBox._textBox))
            {
                valueBox._textBox.SelectAll();
            }
            else
            {
                return;
            }
            e.Handled = true;
        }
        #endregion

        #region Methods

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            // The list is parsed on the first value change after ValidValues is set, and an entry
            // that is not an integer throws here.
            if (ValidValues != string.Empty && _validValues == null)
            {
                _validValues = ValidValues.Split(',').Select(x => int.Parse(x)).ToList();
            }

            // With an empty ValidValues the cache stays null and no snapping occurs.
            if (_validValues != null)
            {
                // Snaps to the nearest valid entry, with ties going to the later one. With
                // "100,200,400", 260 becomes 200. Setting Value runs this method again with the
                // allowed value, and that pass goes on to the base path and the text box.
                var snapped = _validValues.Aggregate((x, y) => Math.Abs(x - newValue) < Math.Abs(y - newValue) ? x : y);
                if (snapped != newValue)
                {
                    Value = snapped;
                    return;
                }
            }

            base.OnValueChanged(oldValue, newValue);
            UpdateTextBox();
        }

        protected virtual void UpdateTextBox()
        {
            if (_textBox == null)
                return;
            // Shows a whole number with group separators, such as "1,000", which the parses below
            // accept.
            _textBox.Text = Value.ToString("N0");
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _textBox = GetTemplateChild("PART_TextBox") as TextBoxRange;
           
            if (_textBox == null) return;

            // Shows the current value as soon as the template part exists.
            UpdateTextBox();

            _textBox.LostFocus += TextBox_LostFocus;
            _textBox.PreviewMouseLeftButtonDown += TextBox_PreviewMouseLeftButtonDown;
            _textBox.PreviewMouseWheel += TextBox_PreviewMouseWheel;
        }

        private void TextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The first click only focuses and is marked handled, so no caret is placed. The
            // GotFocus handler then selects all the text.
            if (_textBox.IsKeyboardFocusWithin) return;
            _textBox.Focus();
            e.Handled = true;
        }

        private void TextBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Only the sign of the wheel delta counts, so each notch moves one step. Refreshing
            // the text here also corrects it when clamping leaves Value unchanged.
            Value = Math.Max(Minimum, Math.Min(Maximum, WheelValue(e.Delta > 0 ? 1 : -1)));
            UpdateTextBox();
            _textBox.SelectAll();
        }

        protected virtual double WheelValue(int delta)
        {
            int textBoxValue;
            try
            {
                // Text with decimals fails here and falls back to the truncated Value. With
                // "1,000" and SmallChange 1, a step up gives 1001.
                textBoxValue = int.Parse(_textBox.Text, System.Globalization.NumberStyles.Integer | System.Globalization.NumberStyles.AllowThousands);
            }
            catch (Exception)
            {
                textBoxValue = (int)Value;
            }

            return textBoxValue + (int)SmallChange * delta;
        }

        protected virtual void ParseInsertedText()
        {
            try
            {
                // Text such as "12.5" fails to parse and leaves Value unchanged.
                var value = int.Parse(_textBox.Text, System.Globalization.NumberStyles.Integer | System.Globalization.NumberStyles.AllowThousands);
                if (value == Value)
                    return;
                // Out-of-range input is clamped, so "1500" with the default Maximum becomes 1000.
                Value = Math.Max(Minimum, Math.Min(Maximum, value));
            }
            catch (Exception)
            {
                //ignore, because no value is no change
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Parsing comes first, then the text is rewritten, so unparsable input reverts to the
            // current Value.
            ParseInsertedText();
            UpdateTextBox();
        }

        public string ValidValues
        {
            get { return (string)GetValue(ValidValuesProperty); }
            set { SetValue(ValidValuesProperty, value); }
        }
        #endregion
    }

    /// <summary>
    /// TextBox subclass used as the PART_TextBox, with its own default style key.
    /// </summary>
    public class TextBoxRange : TextBox
    {
        #region Constructor

        static TextBoxRange()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextBoxRange), new FrameworkPropertyMetadata(typeof(TextBoxRange)));
        }
        #endregion
    }
}
