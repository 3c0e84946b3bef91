using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;


namespace VALBERIO.Controls
{
    /// <summary>
    /// The translation that converts the width between star and pixel
    /// </summary>
    internal sealed class StarWidthConverter : IValueConverter
    {
        #region Constructor
        public StarWidthConverter()
        {
        }
        #endregion

        #region Override Methods
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ListView lv = value as ListView;
            // An auto-sized ListView has no Width (NaN), so its laid-out width is taken instead.
            double width = double.IsNaN(lv.Width) ? lv.ActualWidth : lv.Width;
            GridView gv = lv.View as GridView;
            double star = width;
            // non-resizeable width is minus from star width
            for (int i = 0; i < gv.Columns.Count; i++)
            {
                // Auto-width columns (NaN) are left out, so only fixed-width columns are taken
                // from the total.
                if (!double.IsNaN(gv.Columns[i].Width))
                {
                    star -= gv.Columns[i].Width;
                }
            }
            // The 5 units taken off leave a small margin so the star column does not overflow the
            // view.
            return (star - 5);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Don't need implement
            return null;
        }
        #endregion
    }
}
