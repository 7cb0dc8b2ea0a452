using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Sysavik.NetViewer.Plugins.API {
    //=======================================================================
    /// <summary>
    /// A text box for a whole number between MinValue and MaxValue; text that is no number in that
    /// range leaves Value as it was.
    /// </summary>
    public class LongTextBox : TextBox {
        /// <summary>
        /// Starts at 0 to match the initial Text.
        /// </summary>
        private long value;

        public LongTextBox() {
            MinValue = long.MinValue;
            MaxValue = long.MaxValue;
            Text = "0";
            TextChanged += (sender, e) => {
                long l;
                // ValueChanged fires only when the parsed number differs from the stored one.
                if (long.TryParse(Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out l) && l >= MinValue && l <= MaxValue && l != value) {
                    value = l;
                    if (ValueChanged != null)
                        ValueChanged(this, new RoutedEventArgs());
                }
            };
        }

        public long Value {
            get { return value; }
            // Clamped to the bounds: with bounds 1 to 100, setting 500 shows "100". The field
            // itself changes through TextChanged.
            set { Text = Math.Min(Math.Max(value, MinValue), MaxValue).ToString(CultureInfo.CurrentCulture); }
        }

        /// <summary>
        /// Changing the bounds does not re-check the current value.
        /// </summary>
        public long MinValue { get; set; }
        public long MaxValue { get; set; }

        public event RoutedEventHandler ValueChanged;
    }

    //=======================================================================
    public class IntTextBox : LongTextBox {
        public IntTextBox() {
            // While the bounds stay inside int range, the casts below cannot overflow.
            base.MinValue = int.MinValue;
            base.MaxValue = int.MaxValue;
        }

        public new int Value {
            get { return (int)base.Value; }
            set { base.Value = value; }
        }

        public new int MinValue {
            get { return (int)base.MinValue; }
            set { base.MinValue = value; }
        }

        public new int MaxValue {
            get { return (int)base.MaxValue; }
            set { base.MaxValue = value; }
        }
    }
}
