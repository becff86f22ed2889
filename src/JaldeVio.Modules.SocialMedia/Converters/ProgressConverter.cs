using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace JaldeVio.Modules.SocialMedia.Converters
{
    /// <summary>
    /// Turns a progress value into the angle of a circular progress bar: 0..100 to 0..359.999.
    /// </summary>
    public class ProgressConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            Math.Min(System.Convert.ToDouble(value, culture) * 3.6, 359.999);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            DependencyProperty.UnsetValue;
    }
}
