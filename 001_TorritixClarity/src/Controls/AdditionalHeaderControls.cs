/*
 * A freezable collection of controls, used as the window header's AdditionalControls value.
 */
using System.Windows;
using System.Windows.Controls;

namespace Torritix.Clarity.Controls
{
    public class AdditionalHeaderControls : FreezableCollection<Control>
    {
        /// <summary>
        /// Freezable cloning calls this to create the empty copy, so a clone stays an
        /// AdditionalHeaderControls.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new AdditionalHeaderControls();
        }
    }
}
