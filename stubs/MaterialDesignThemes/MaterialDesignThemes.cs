// Stand-in for MaterialDesignThemes, which is not served here: the types that the desktop program
// names, so that it builds off Windows. On Windows the real package is referenced instead. The
// theme's styles and dictionaries are not here; they come only with the real package.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]

namespace MaterialDesignThemes.Wpf
{
    public enum ColorZoneMode
    {
        Standard,
        PrimaryDark,
    }

    /// <summary>
    /// A content area in the theme's colours.
    /// </summary>
    public class ColorZone : ContentControl
    {
        public ColorZoneMode Mode { get; set; }
    }
}

namespace MaterialDesignThemes.Wpf.Converters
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
