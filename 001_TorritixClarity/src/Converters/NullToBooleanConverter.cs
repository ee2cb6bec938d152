/*
 * Maps a bound value to one of two configurable booleans, chosen only by whether the value is
 * null. ProvideValue returns the instance itself, so the converter can be written inline in a
 * binding without declaring a resource.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Torritix.Clarity.Converters
{
    [ValueConversion(typeof(object), typeof(bool))]
    public class NullToBooleanConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// With the defaults, null gives false and anything else gives true; setting
        /// ValueNullResult to true in markup inverts this.
        /// </summary>
        public NullToBooleanConverter()
        {
            ValueNullResult = false;
            ValueNotNullResult = true;
        }

        public bool ValueNullResult { get; set; }

        public bool ValueNotNullResult { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value == null) ? ValueNullResult : ValueNotNullResult;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
