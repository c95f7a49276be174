/*
 * Text field for a link with a button that opens it: Text is checked as an absolute URI, and the
 * result goes to UriIsValid for the template to bind to. A button click passes the text to
 * Process.Start, and a failure shows its message as an open tooltip. When the control itself takes
 * focus, focus moves to its inner text box. TextBoxLink is a TextBox with its own default style
 * key for that template part.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TordeZo.RoomAcoustics.UI
{
    [TemplatePart(Name = "PART_Button", Type = typeof(Button))]
    [TemplatePart(Name = "PART_TextBox", Type = typeof(TextBoxLink))]
    [DefaultProperty("Value")]
    public class LinkBox : Control
    {
        /// <summary>
        /// Each change re-runs validation and clears any error tooltip from an earlier click.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(LinkBox), new UIPropertyMetadata(PropertyChangedCallback));
        public static readonly DependencyProperty UriIsValidProperty = DependencyProperty.Register("UriIsValid", typeof(bool), typeof(LinkBox), new PropertyMetadata(false));

        protected Button _button;
        protected TextBox _textBox;

        #region Constructor

        static LinkBox()
        {
            // Class-level handler, so focus arriving on any LinkBox goes to its text box.
            EventManager.RegisterClassHandler(typeof(LinkBox), GotFocusEvent, new RoutedEventHandler(OnGotFocus));
            // The control is not a tab stop itself, and tabbing enters its content only once.
            KeyboardNavigation.TabNavigationProperty.OverrideMetadata(typeof(LinkBox), new FrameworkPropertyMetadata(KeyboardNavigationMode.Once));
            KeyboardNavigation.IsTabStopProperty.OverrideMetadata(typeof(LinkBox), new FrameworkPropertyMetadata(false));
            DefaultStyleKeyProperty.OverrideMetadata(typeof (LinkBox), new FrameworkPropertyMetadata(typeof (LinkBox)));
        }

        private static void OnGotFocus(object sender, RoutedEventArgs e)
        {
            var linkbox = (LinkBox)sender;
            // Only focus given to the control itself is forwarded, and focus that already reached
            // a child is left alone.
            if (e.Handled || linkbox._textBox == null || !Equals(e.OriginalSource, linkbox)) return;
            linkbox._textBox.Focus();
            e.Handled = true;
        }
        #endregion

        #region Value property

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var me = (LinkBox)d;
            me.Validate();
            me.ToolTip = null;
        }
        #endregion

        #region IsLinkValid Property

        public bool UriIsValid
        {
            get { return (bool)GetValue(UriIsValidProperty); }
            set { SetValue(UriIsValidProperty, value); }
        }
        #endregion

        #region Methods

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _button = GetTemplateChild("PART_Button") as Button;
            // Without the button this returns before looking up the text box, so _textBox stays
            // null and focus forwarding does nothing.
            if (_button == null) return;
            _button.Click += Button_Click;
            _textBox = GetTemplateChild("PART_TextBox") as TextBox;
        }

        public void Validate()
        {
            UriIsValid = UriValidate;
        }

        public bool UriValidate
        {
            get
            {
                if (Text == null)
                    return false;
                if (Text == string.Empty)
                    return false;
                // Only absolute URIs pass, so a relative path fails.
                return Uri.TryCreate(Text, UriKind.Absolute, out _);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Invalid or empty text makes the click do nothing.
            if (!UriIsValid)
                return;
            try
            {
                Process.Start(Text);
                ToolTip = null;
            }
            catch (Exception exception)
            {
                // The error message opens right away and stays until a later successful click or a
                // Text change clears it.
                ToolTip = new ToolTip() { Content = exception.Message, IsOpen = true };
            }
        }
        #endregion
    }

    public class TextBoxLink : TextBox
    {
        #region Constructor

        static TextBoxLink()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextBoxLink), new FrameworkPropertyMetadata(typeof(TextBoxLink)));
        }
        #endregion
    }
}
