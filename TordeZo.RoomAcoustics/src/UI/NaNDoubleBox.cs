/*
 * Provides a WPF spin box for a Double in which NaN means no value and shows as empty text, edited
 * through a templated TextBoxRange part. Value, Minimum and Maximum are dependency properties.
 * Changing the range coerces Maximum up to Minimum and pulls Value into range. Every Value change
 * raises the bubbling ValueChanged event and rewrites the text. Typed text is parsed only when the
 * inner box loses focus, then rounded to the decimals implied by StringFormat and clamped; the
 * mouse wheel steps by SmallChange, or by LargeChange with Shift held.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TordeZo.RoomAcoustics.Properties;

namespace TordeZo.RoomAcoustics.UI
{
	/// <summary>
	/// Spin box for Double data, that uses TextBoxRange as text editor
	/// </summary>
	[DefaultProperty("Value")]
	[DefaultEvent("ValueChanged")]
	[TemplatePart(Name = "PART_TextBox", Type = typeof(TextBoxRange))]
	public class NaNDoubleBox : Control
	{
		/// <summary>
		/// The validators reject infinities but accept NaN, so Value can be stored as NaN.
		/// </summary>
		static NaNDoubleBox()
		{
			ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Double>), typeof(NaNDoubleBox));
			MinimumProperty = DependencyProperty.Register("Minimum", typeof(Double), typeof(NaNDoubleBox), new FrameworkPropertyMetadata(0.0, OnMinimumChanged), IsValidDoubleValue);
			// Maximum carries a coercion, so it is never read below Minimum.
			MaximumProperty = DependencyProperty.Register("Maximum", typeof(Double), typeof(NaNDoubleBox), new FrameworkPropertyMetadata(1000.0, OnMaximumChanged, CoerceMaximum), IsValidDoubleValue);
			// Value binds two-way by default, so parsed or wheeled values reach a bound source
			// without setting Mode.
			ValueProperty = DependencyProperty.Register("Value", typeof(Double), typeof(NaNDoubleBox), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.Journal, OnValueChanged), IsValidDoubleValue);
			// LargeChange and SmallChange use IsValidChange, which also rejects negatives.
			LargeChangeProperty = DependencyProperty.Register("LargeChange", typeof(Double), typeof(NaNDoubleBox), new FrameworkPropertyMetadata(1.0), IsValidChange);
			SmallChangeProperty = DependencyProperty.Register("SmallChange", typeof(Double), typeof(NaNDoubleBox), new FrameworkPropertyMetadata(0.1), IsValidChange);
			StringFormatProperty = DependencyProperty.Register("StringFormat", typeof(string), typeof(NaNDoubleBox), new FrameworkPropertyMetadata("0.0", FrameworkPropertyMetadataOptions.AffectsRender, StringFormatChangedCallback));

			// The class handler receives GotFocus for the control and for anything inside it, and
			// OnGotFocus uses this to forward focus into the text box.
			EventManager.RegisterClassHandler(typeof(NaNDoubleBox), UIElement.GotFocusEvent, new RoutedEventHandler(OnGotFocus));

			// Because the control is not a tab stop and navigates Once, Tab skips the outer
			// control and lands once on the inner text box.
			KeyboardNavigation.TabNavigationProperty.OverrideMetadata(typeof(NaNDoubleBox), new FrameworkPropertyMetadata(KeyboardNavigationMode.Once));
			KeyboardNavigation.IsTabStopProperty.OverrideMetadata(typeof(NaNDoubleBox), new FrameworkPropertyMetadata(false));
			DefaultStyleKeyProperty.OverrideMetadata(typeof(NaNDoubleBox), new FrameworkPropertyMetadata(typeof(NaNDoubleBox)));
		}

		/// <summary>
		/// Passed to Double.ToString for display, and through DecimalsAfterComma also sets the
		/// rounding precision.
		/// </summary>
		public string StringFormat
		{
			get { return ((string) GetValue(StringFormatProperty)); }
			set { SetValue(StringFormatProperty, value); }
		}

		private static void StringFormatChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			var dependencyPropertyChangedAwareControl = dependencyObject as NaNDoubleBox;
			if (dependencyPropertyChangedAwareControl == null)
			{
				return;
			}
			// Rounds the stored Value to the new format's decimals so it matches what is shown;
			// going from "0.00" to "0.0" turns 2.46 into 2.5.
			var roundedValue = Math.Round(dependencyPropertyChangedAwareControl.Value, dependencyPropertyChangedAwareControl.DecimalsAfterComma, MidpointRounding.AwayFromZero);
			if (roundedValue != dependencyPropertyChangedAwareControl.Value)
			{
				dependencyPropertyChangedAwareControl.Value = roundedValue;
			}
			// The text is rewritten even when Value is unchanged, because the format itself
			// changed.
			dependencyPropertyChangedAwareControl.UpdateTextBox();
		}
		private int DecimalsAfterComma
		{
			// Counts the characters after the first separator in StringFormat; "0.00" gives 2.
			// Without a separator it is the precision after the format's letter, so "F1" gives 1
			// and "0" gives 0.
			get
			{
				var separator = StringFormat.IndexOf(Properties.Resources.Separator, System.StringComparison.Ordinal);
				return separator >= 0 ? StringFormat.Substring(separator + 1).Length : int.TryParse(StringFormat.Substring(1), out var precision) ? precision : 0;
			}
		}

		/// <summary>
		/// Called when [got focus].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private static void OnGotFocus(object sender, RoutedEventArgs e)
		{
			NaNDoubleBox nanDoubleBox = (NaNDoubleBox) sender;
			if (e.Handled || nanDoubleBox._textBox == null)
				return;

			// Focus that lands on the outer control is moved into the text box; the text box's own
			// GotFocus then takes the second branch and selects all text.
			if (e.OriginalSource == nanDoubleBox)
			{
				nanDoubleBox._textBox.Focus();
				e.Handled = true;
			}
			else if (e.OriginalSource == nanDoubleBox._textBox)
			{
				nanDoubleBox._textBox.SelectAll();
				e.Handled = true;
			}
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// Without a TextBoxRange named PART_TextBox the field stays null, and no text is
			// shown, parsed or wheeled.
			_textBox = GetTemplateChild("PART_TextBox") as TextBoxRange;
			if (_textBox == null)
				return;

			UpdateTextBox();
			_textBox.LostFocus += TextBox_LostFocus;
			_textBox.PreviewMouseLeftButtonDown += TextBox_PreviewMouseLeftButtonDown;
			_textBox.PreviewMouseWheel += TextBox_PreviewMouseWheel;
		}

		private void TextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Only call Focus() if we don't already have the input focus.
			// This would happen if we have handled the GotFocus event.
			if (!_textBox.IsKeyboardFocusWithin)
			{
				// Marking the click handled keeps the text box from processing it, so the
				// selection made on focus survives.
				_textBox.Focus();
				e.Handled = true;
			}
		}

		private void TextBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			// Steps from the text as typed and then clamps: with Value 2.0 and SmallChange 0.1,
			// wheel up gives 2.1, or 3.0 with Shift held. A NaN stays NaN, because Math.Min and
			// Math.Max return NaN.
			Value = Math.Max(Minimum, Math.Min(Maximum, WheelValue(e.Delta > 0 ? 1 : -1)));
			// Needed because the Value setter does not refresh the text when the clamped result
			// equals the current Value.
			UpdateTextBox();
			_textBox.SelectAll();
		}

		protected virtual void UpdateTextBox()
		{
			if (_textBox == null)
				return;

			// NaN is shown as empty text, which ParseInsertedText reads back as NaN; with "0.0",
			// 2.34 shows as "2.3".
			_textBox.Text = (double.IsNaN(Value)) ? String.Empty : Value.ToString(StringFormat);
		}

		protected virtual double WheelValue(int delta)
		{
			double currentValue;
			try
			{
				// Reads the pending text rather than Value, so a step applies to what the user
				// sees; empty or unparseable text falls back to Value.
				currentValue = Math.Round(Double.Parse(_textBox.Text), DecimalsAfterComma, MidpointRounding.AwayFromZero);
			}
			catch (Exception)
			{
				currentValue = Value;
			}
			return (currentValue + ((Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift) ? LargeChange : SmallChange) * delta));
		}

		protected virtual void ParseInsertedText()
		{
			// Any parse failure is swallowed and Value is kept, so TextBox_LostFocus then rewrites
			// the old value over the invalid text.
			try
			{
				// Clearing the box is how the user sets NaN.
				if (_textBox.Text == string.Empty)
				{
					Value = double.NaN;
					return;
				}
				// With "0.0" and Maximum 3, typing "3.46" rounds to 3.5 and is then clamped to 3.
				var currentValue = Math.Round(Double.Parse(_textBox.Text), DecimalsAfterComma, MidpointRounding.AwayFromZero);
				if (currentValue == Value)
					return;

				Value = Math.Max(Minimum, Math.Min(Maximum, currentValue));
			}
			catch (Exception)
			{
			}
		}

		private void TextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			// Parsing before formatting leaves the box showing the rounded, clamped value.
			ParseInsertedText();
			UpdateTextBox();
		}


		#region Variables

		/// <summary>
		/// Set by OnApplyTemplate; the text-box handlers run only after it is set.
		/// </summary>
		protected TextBoxRange _textBox = null;

		#endregion Variables


		#region Routed Events

		/// <summary>
		/// Called when [value changed automatic property changed].
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		protected virtual void OnValueChanged(Double oldValue, Double newValue)
		{
			var args = new RoutedPropertyChangedEventArgs<Double>(oldValue, newValue) { RoutedEvent = ValueChangedEvent };
			RaiseEvent(args);
		}

		public static readonly RoutedEvent ValueChangedEvent;

		[Category("Behavior")]
		public event RoutedPropertyChangedEventHandler<Double> ValueChanged
		{
			add { AddHandler(ValueChangedEvent, value); }
			remove { RemoveHandler(ValueChangedEvent, value); }
		}
		#endregion Routed Events


		#region Minimum property

		public static readonly DependencyProperty MinimumProperty;

		[Category("Behavior")]
		[Bindable(true)]
		public Double Minimum
		{
			get { return ((Double) GetValue(MinimumProperty)); }

			set { SetValue(MinimumProperty, value); }
		}

		/// <summary>
		/// Called when [minimum changed].
		/// </summary>
		/// <param name="d">The d.</param>
		/// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
		private static void OnMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			NaNDoubleBox NaNDoubleBox = (NaNDoubleBox) d;
			// Maximum is coerced before Value is constrained, so ConstrainToRange sees the raised
			// maximum: with range 0 to 10 and Value 5, setting Minimum to 20 lifts both Maximum
			// and Value to 20.
			NaNDoubleBox.CoerceValue(MaximumProperty);
			NaNDoubleBox.Value = ConstrainToRange(d, NaNDoubleBox.Value);
			NaNDoubleBox.OnMinimumChanged((Double) e.OldValue, (Double) e.NewValue);
		}

		/// <summary>
		/// Called when [minimum changed].
		/// </summary>
		/// <param name="oldMinimum">The old minimum.</param>
		/// <param name="newMinimum">The new minimum.</param>
		protected virtual void OnMinimumChanged(Double oldMinimum, Double newMinimum)
		{
		}
		#endregion Minimum property


		#region Maximum property

		/// <summary>
		/// Coerces the maximum so that it is not below the minimum.
		/// </summary>
		/// <param name="d">The d.</param>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		private static object CoerceMaximum(DependencyObject d, object value)
		{
			// Coercion keeps the requested Maximum as the base value, so when Minimum later drops,
			// the CoerceValue call in OnMinimumChanged restores it.
			Double minimum = ((NaNDoubleBox) d).Minimum;

			if ((Double) value < minimum)
			{
				return minimum;
			}

			return value;
		}

		public static readonly DependencyProperty MaximumProperty;

		[Category("Behavior")]
		[Bindable(true)]
		public Double Maximum
		{
			get { return (Double) GetValue(MaximumProperty); }

			set { SetValue(MaximumProperty, value); }
		}

		/// <summary>
		/// Called when [maximum changed].
		/// </summary>
		/// <param name="d">The d.</param>
		/// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
		private static void OnMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			NaNDoubleBox NaNDoubleBox = (NaNDoubleBox) d;
			NaNDoubleBox.Value = ConstrainToRange(d, NaNDoubleBox.Value);
			NaNDoubleBox.OnMaximumChanged((Double) e.OldValue, (Double) e.NewValue);
		}

		/// <summary>
		/// Called when [maximum changed].
		/// </summary>
		/// <param name="oldMaximum">The old maximum.</param>
		/// <param name="newMaximum">The new maximum.</param>
		protected virtual void OnMaximumChanged(Double oldMaximum, Double newMaximum)
		{
		}
		#endregion Maximum property

		/// <summary>
		/// Constrains to range.
		/// </summary>
		/// <param name="d">The d.</param>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		internal static Double ConstrainToRange(DependencyObject d, Double value)
		{
			// NaN fails both comparisons and is returned unchanged; with range 0 to 10, 12 gives
			// 10 and NaN stays NaN.
			NaNDoubleBox NaNDoubleBox = (NaNDoubleBox) d;

			Double minimum = NaNDoubleBox.Minimum;
			if (value < minimum)
			{
				return minimum;
			}

			Double maximum = NaNDoubleBox.Maximum;
			if (value > maximum)
			{
				return maximum;
			}

			return value;
		}


		#region Value property

		public static readonly DependencyProperty ValueProperty;

		[Bindable(true)]
		[Category("Behavior")]
		public Double Value
		{
			get { return (Double) GetValue(ValueProperty); }

			set { SetValue(ValueProperty, value); }
		}

		/// <summary>
		/// Called when [value changed].
		/// </summary>
		/// <param name="d">The d.</param>
		/// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
		private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var NaNDoubleBox = (NaNDoubleBox) d;

			// The clamped number goes only into the event arguments; the stored Value is not
			// written back here.
			var value = ConstrainToRange(d, (Double) e.NewValue);

			NaNDoubleBox.OnValueChanged((Double) e.OldValue, value);
			// This keeps the text in step with Value whatever set it, including a binding.
			NaNDoubleBox.UpdateTextBox();
		}
		#endregion Value property


		#region Change properties

		private static bool IsValidDoubleValue(object value)
		{
			return (!Double.IsInfinity((Double) value));
		}

		private static bool IsValidChange(object value)
		{
			Double x = (Double) value;
			// NaN fails this test, because NaN >= 0 is false.
			return (IsValidDoubleValue(value) && (x >= ((Double) 0)));
		}

		/// <summary>
		/// Used as the wheel step while Shift is held.
		/// </summary>
		[Category("Behavior")]
		[Bindable(true)]
		public Double LargeChange
		{
			get { return ((Double) GetValue(LargeChangeProperty)); }

			set { SetValue(LargeChangeProperty, value); }
		}

		public static readonly DependencyProperty LargeChangeProperty;

		/// <summary>
		/// Used as the wheel step without Shift.
		/// </summary>
		[Category("Behavior")]
		[Bindable(true)]
		public Double SmallChange
		{
			get { return (Double) GetValue(SmallChangeProperty); }

			set { SetValue(SmallChangeProperty, value); }
		}

		public static readonly DependencyProperty SmallChangeProperty;

		#endregion Change properties

		/// <summary>
		/// The default "0.0" gives one decimal for both display and rounding.
		/// </summary>
		public static readonly DependencyProperty StringFormatProperty;
	}
}
