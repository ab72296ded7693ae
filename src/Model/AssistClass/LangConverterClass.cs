using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RT12100BatteryVIew.Model.AssistClass
{
    /// <summary>
    /// Shows a value that is a resource key of the language files as its text, and any other
    /// value as it is.
    /// </summary>
    public class LangConverterClass : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str_key = value as string;
            if (string.IsNullOrEmpty(str_key))
            {
                return value;
            }
            return Application.Current.TryFindResource(str_key) as string ?? str_key;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
