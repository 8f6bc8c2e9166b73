/*
 * Picks one seat object out of a bound list for a Xamarin.Forms binding. The converter parameter
 * gives the seat number, and the result is the first item whose ChoSo equals that number.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AppBanVe.Common.Models;
using Xamarin.Forms;

namespace AppBanVe.Common.Helpers
{
    public class ListToObjectConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any failure returns null: a null or non-numeric parameter, or an item that is not a
            // DMLoaiChoVatLy.
            try
            {
                int choSo = int.Parse(parameter.ToString());
                return ((System.Collections.IEnumerable)value).Cast<DMLoaiChoVatLy>().ToList().Where(x => x.ChoSo == choSo).FirstOrDefault();
            }
            catch (System.Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// The converter is one-way, so writing back through the binding always yields null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
