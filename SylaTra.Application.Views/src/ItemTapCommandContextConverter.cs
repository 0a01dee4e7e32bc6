using System;
using System.Globalization;
using Telerik.XamarinForms.DataControls.ListView.Commands;
using Xamarin.Forms;

namespace SylaTra.Application.Views
{
    /// <summary>
    /// Wraps a tapped list item the way a Telerik list view hands it to its item-tap command.
    /// </summary>
    public class ItemTapCommandContextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new ItemTapCommandContext { Item = value };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
