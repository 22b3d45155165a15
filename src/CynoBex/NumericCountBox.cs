using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CynoBex
{
    /// <summary>
    /// A number box. Typed text counts when Enter is pressed or the box loses the focus; the Up
    /// and Down keys step by Interval. The value is kept between Minimum and Maximum and shown
    /// with FixedPoint decimals.
    /// </summary>
    public class NumericCountBox : TextBox
    {
        private double m_Value;

        public double Minimum { get; set; }

        public double Maximum { get; set; } = double.MaxValue;

        public double Interval { get; set; } = 1;

        public int FixedPoint { get; set; }

        /// <summary>
        /// Raised when Value is set and when the user changes the value.
        /// </summary>
        public event RoutedEventHandler ValueChanged;

        public double Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                m_Value = Fit(value);
                ShowValue();
                ValueChanged?.Invoke(this, new RoutedEventArgs());
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                Commit(ReadText() + Interval);
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                Commit(ReadText() - Interval);
                e.Handled = true;
            }
            else if (e.Key == Key.Enter)
            {
                // Not handled, so that Enter still reaches the default button.
                Commit(ReadText());
            }
            base.OnPreviewKeyDown(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            Commit(ReadText());
            base.OnLostKeyboardFocus(e);
        }

        private double Fit(double value)
        {
            return Math.Round(Math.Max(Minimum, Math.Min(Maximum, value)), FixedPoint);
        }

        /// <summary>
        /// Text that is not a number gives the current value back.
        /// </summary>
        private double ReadText()
        {
            double value;
            if (double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
            {
                return value;
            }
            return m_Value;
        }

        /// <summary>
        /// Only a changed value is raised; otherwise the text is shown again as the value.
        /// </summary>
        private void Commit(double value)
        {
            if (Fit(value) != m_Value)
            {
                Value = value;
            }
            else
            {
                ShowValue();
            }
        }

        private void ShowValue()
        {
            Text = m_Value.ToString("F" + Cast.ToString(FixedPoint), CultureInfo.CurrentCulture);
        }
    }
}
