/*
 * Turns a boolean-like value into one of two configurable Visibility values and maps it back
 * again. ProvideValue returns this same instance, so it can be used inline in bindings.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Torritix.Clarity.Converters
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BoolToVisibilityConverter : MarkupExtension, IValueConverter
    {
        public BoolToVisibilityConverter()
        {
            ValueTrueResult = Visibility.Visible;
            ValueFalseResult = Visibility.Collapsed;
        }

        public Visibility ValueTrueResult { get; set; }

        public Visibility ValueFalseResult { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // System.Convert.ToBoolean also accepts strings such as "True" and numbers (nonzero
            // becomes true), and turns a null value into false.
            return System.Convert.ToBoolean(value) ? ValueTrueResult : ValueFalseResult;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a value equal to ValueTrueResult maps back to true, so with the defaults both
            // Collapsed and Hidden give false.
            return ValueTrueResult.Equals(value);
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
