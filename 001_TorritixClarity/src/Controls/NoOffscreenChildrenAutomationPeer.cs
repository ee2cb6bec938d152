/*
 * An automation peer that reports its owner's children less those that are off screen.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;

namespace Torritix.Clarity.Controls
{
    public class NoOffscreenChildrenAutomationPeer : FrameworkElementAutomationPeer
    {
        public NoOffscreenChildrenAutomationPeer(FrameworkElement owner) : base(owner)
        {
        }

        protected override List<AutomationPeer> GetChildrenCore()
        {
            var children = base.GetChildrenCore();
            return children == null ? null : children.Where(child => !child.IsOffscreen()).ToList();
        }
    }
}
