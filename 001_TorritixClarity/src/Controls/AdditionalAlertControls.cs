/*
 * A freezable collection of controls; CreateInstanceCore returns this type so clones keep the
 * derived type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Torritix.Clarity.Controls
{
    public class AdditionalAlertControls : FreezableCollection<Control>
    {
        protected override Freezable CreateInstanceCore()
        {
            return new AdditionalAlertControls();
        }
    }
}
