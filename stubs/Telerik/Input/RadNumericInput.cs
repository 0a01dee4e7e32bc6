// Stands in for Telerik UI for Xamarin's RadNumericInput (Telerik.XamarinForms.Input): a templated view whose PART_Entry edits Value, kept between Minimum and Maximum.
using System;
using System.Globalization;
using Telerik.XamarinForms.Input.NumericInput;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input
{
    public class RadNumericInput : TemplatedView
    {
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(double?), typeof(RadNumericInput), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((RadNumericInput)b).ShowValue(),
                coerceValue: (b, v) => v == null ? null : Math.Min(Math.Max((double)v, ((RadNumericInput)b).Minimum), ((RadNumericInput)b).Maximum));

        public static readonly BindableProperty MinimumProperty =
            BindableProperty.Create(nameof(Minimum), typeof(double), typeof(RadNumericInput), double.MinValue,
                propertyChanged: (b, o, n) => ((RadNumericInput)b).Value = ((RadNumericInput)b).Value);

        public static readonly BindableProperty MaximumProperty =
            BindableProperty.Create(nameof(Maximum), typeof(double), typeof(RadNumericInput), double.MaxValue,
                propertyChanged: (b, o, n) => ((RadNumericInput)b).Value = ((RadNumericInput)b).Value);

        private NumericInputEntry _entry;

        public double? Value
        {
            get => (double?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (_entry != null)
            {
                _entry.TextChanged -= OnEntryTextChanged;
            }

            _entry = GetTemplateChild("PART_Entry") as NumericInputEntry;
            if (_entry != null)
            {
                ShowValue();
                _entry.TextChanged += OnEntryTextChanged;
            }
        }

        /// <summary>
        /// The entry keeps its text while that text already reads as the value, so typing "1." is not cut back to "1".
        /// </summary>
        private void ShowValue()
        {
            if (_entry != null && ReadNumber(_entry.Text) != Value)
            {
                _entry.Text = Value?.ToString(CultureInfo.CurrentCulture);
            }
        }

        private static double? ReadNumber(string text)
        {
            return double.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out double value) ? value : (double?)null;
        }

        /// <summary>
        /// Text that reads as a number becomes the value; empty text clears it; other text leaves it.
        /// </summary>
        private void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            double? value = ReadNumber(e.NewTextValue);
            if (value != null || string.IsNullOrEmpty(e.NewTextValue))
            {
                Value = value;
            }
        }
    }
}
