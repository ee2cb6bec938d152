/*
 * Chooses one of two configurable Visibility values by whether the bound value is null, and by
 * default hides the target when it is null. ProvideValue returns the instance, so it works inline
 * in markup.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;


namespace Torritix.Clarity.Converters
{
    [ValueConversion(typeof(object), typeof(Visibility))]
    public class NullToVisibilityConverter : MarkupExtension, IValueConverter
    {
        public NullToVisibilityConverter()
        {
            // The default is Collapsed rather than Hidden, so an element bound to null gives up
            // its layout space as well as disappearing.
            IsNullResult = Visibility.Collapsed;
            NotNullResult = Visibility.Visible;
        }

        public Visibility IsNullResult { get; set; }

        public Visibility NotNullResult { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                return (value == null) ? IsNullResult : NotNullResult;
            }
            catch (Exception)
            {
                return IsNullResult;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
