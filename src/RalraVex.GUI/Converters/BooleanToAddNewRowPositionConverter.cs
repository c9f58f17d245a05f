/*
 * Converts a bool to a grid's add-new-row position (true gives Top, false gives None) and back;
 * any other input type throws an ArgumentException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Syncfusion.UI.Xaml.Grid;

namespace RalraVex.GUI.Converters;

public class BooleanToAddNewRowPositionConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is bool boolValue)
        {
            return boolValue ? AddNewRowPosition.Top : AddNewRowPosition.None;
        }
        throw new ArgumentException("Value must be a boolean.");
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is AddNewRowPosition position)
        {
            // Any position other than Top, such as Bottom, converts back to false, so a round trip
            // from Bottom ends as None.
            return position == AddNewRowPosition.Top;
        }
        throw new ArgumentException("Value must be an AddNewRowPosition enum.");
    }
}
