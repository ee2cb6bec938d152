/*
 * The commands of a window header's close, minimize and maximize buttons; Torritix_WindowHeader
 * binds them to its window.
 */
using System.Windows.Input;

namespace Torritix.Clarity.Controls
{
    public static class WindowCommands
    {
        public static readonly RoutedUICommand CloseCommand =
            new RoutedUICommand("Close", "Close", typeof(WindowCommands));

        public static readonly RoutedUICommand MinimizeCommand =
            new RoutedUICommand("Minimize", "Minimize", typeof(WindowCommands));

        public static readonly RoutedUICommand MaximizeCommand =
            new RoutedUICommand("Maximize", "Maximize", typeof(WindowCommands));
    }
}
