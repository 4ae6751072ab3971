/*
 * Decides an element's visibility from two bound booleans. The element stays visible only while
 * the first value is true and the second is false: (true, false) gives Visible, while (false,
 * false) or (true, true) give Collapsed.
 */
using System;
using System.Windows.Forms;
using Obberen;
using System.Windows.Threading;
using System.Timers;
using System.Windows.Data;
using TelnoVel.Core;

namespace TelnoVel
{
    public class TextInputToVisibilityConverter : System.Windows.Data.IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Always test MultiValueConverter inputs for non-null
            // (to avoid crash bugs for views in the designer)
            if (values[0] is bool && values[1] is bool)
            {
                bool hasText = !(bool)values[0];
                bool hasFocus = (bool)values[1];

                if (hasFocus || hasText)
                    return System.Windows.Visibility.Collapsed;
            }

            return System.Windows.Visibility.Visible;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // The conversion is one-way, so a binding that uses it must not write back.
            throw new NotSupportedException();
        }

        #endregion
    }
}
