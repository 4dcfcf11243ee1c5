/*
 * Two one-way WPF value converters: one picks a rank-movement mark from App._vMark, the other
 * shades a column light gray while the main window reports it as the sort column. ConvertBack
 * throws in both.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Controls;

namespace Rankings
{
    public class RankImage : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The boxed value must be an IMAGE_; its number is the index, so SAME=0 and DOWN=2
            // reads App._vMark[2].
            return App._vMark[(int)(IMAGE_)value];
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    public class ColmColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding parameter names the column, and the main window must be a MainWindow; a
            // true SortColumn result gives gray at alpha 111, otherwise transparent.
            return new SolidColorBrush((Application.Current.MainWindow as MainWindow).SortColumn((string)parameter) ? Color.FromArgb(111, 224, 224, 224) : Colors.Transparent);
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
