/*
 * Converts a boolean binding value to a WPF Visibility and back, so bound controls show for true
 * and are collapsed, not just hidden, for false.
 */
using System;
using System.Windows;
using System.Windows.Data;
namespace DocSort.Convertors
{
    class BoolToVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((bool)value == true)
                return Visibility.Visible;
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only Visible maps back to true; Hidden and Collapsed both give false.
            if ((Visibility)value == Visibility.Visible)
                return true;
            return false;
        }
    }
}
