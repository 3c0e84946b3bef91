/*
 * GridView column whose Width is locked to its FixedWidth dependency property. Width's metadata is
 * overridden for this type with a coerce callback that returns FixedWidth regardless of the
 * requested value, and every change to FixedWidth forces Width to be coerced again, so a width set
 * elsewhere, such as by dragging the header, is replaced.
 */
using System.Windows;
using System.Windows.Controls;

namespace VALBERIO.Controls
{
    internal sealed class FixedWidthColumn : GridViewColumn
    {  
        /// <summary>
        /// Defaults to NaN, which as a GridViewColumn width means auto-size until a fixed width is
        /// set.
        /// </summary>
        public static readonly DependencyProperty FixedWidthProperty =
            DependencyProperty.Register("FixedWidth", typeof(double), typeof(FixedWidthColumn),
                new FrameworkPropertyMetadata(double.NaN, FixedWidthOrActualWidthChanged));

        static FixedWidthColumn()
        {   
            GridViewColumn.WidthProperty.OverrideMetadata(typeof(FixedWidthColumn),
                new FrameworkPropertyMetadata(null, coerceWidth));
        }

        /// <summary>
        /// The second argument is the requested width; it is ignored for a FixedWidthColumn and
        /// passed through for anything else.
        /// </summary>
        private static object coerceWidth(DependencyObject sender, object fallback)
        {
            FixedWidthColumn column = sender as FixedWidthColumn;
            if (column != null)
            {
                return column.GetFixedWidth();
            }

            return fallback;
        }

        public double GetFixedWidth()
        {
            return (double)GetValue(FixedWidthProperty);
        }

        public void SetFixedWidth(double value)
        {
            SetValue(FixedWidthProperty, value);
        }

        private static void FixedWidthOrActualWidthChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            FixedWidthColumn column = sender as FixedWidthColumn;
            if (column != null)
            {
                // Re-running coercion is what pushes the new FixedWidth into Width.
                column.CoerceValue(GridViewColumn.WidthProperty);
            }
        }

    }
}
