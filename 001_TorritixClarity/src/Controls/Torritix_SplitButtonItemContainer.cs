using System.Windows.Controls;

namespace Torritix.Clarity.Controls
{
    public class Torritix_SplitButtonItemContainer : ContentControl
    {
    }
}
