/*
 * One alert message as a non-focusable control, carrying a nullable alert type, a label, a message
 * and an optional AlertCommand for a link. A parent alert reads AlertItemType from its first item
 * when it shows a single message. The other values serve this item's own template, which is found
 * through the default style key set in the static constructor.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Torritix.Clarity.Controls
{
    public class Torritix_AlertItem : Control
    {
        #region - Dependency Properties

        public static readonly DependencyProperty AlertItemTypeProperty;
        public static readonly DependencyProperty LabelProperty;
        public static readonly DependencyProperty MessageProperty;
        public static readonly DependencyProperty HyperlinkProperty;

        #endregion

        #region - Static Constructors

        static Torritix_AlertItem()
        {
            // Null means no type; a parent alert copies this value into its own AlertType.
            AlertItemTypeProperty =
            DependencyProperty.Register("AlertItemType",
                                        typeof(TorritixAlertType?),
                                        typeof(Torritix_AlertItem),
                                        new FrameworkPropertyMetadata(null));

            // Label and Message default to empty strings rather than null, so text bindings show
            // nothing without special handling for null.
            LabelProperty =
            DependencyProperty.Register("Label",
                                        typeof(String),
                                        typeof(Torritix_AlertItem),
                                        new FrameworkPropertyMetadata(""));

            // A change to the message invalidates the parent's measure, so a container holding
            // several items resizes when the message text changes length.
            MessageProperty =
            DependencyProperty.Register("Message",
                                        typeof(String),
                                        typeof(Torritix_AlertItem),
                                        new FrameworkPropertyMetadata("",
                                        FrameworkPropertyMetadataOptions.AffectsParentMeasure));

            HyperlinkProperty =
            DependencyProperty.Register("Hyperlink",
                                        typeof(AlertCommand),
                                        typeof(Torritix_AlertItem),
                                        new FrameworkPropertyMetadata(null));

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Torritix_AlertItem),
                new FrameworkPropertyMetadata(typeof(Torritix_AlertItem)));
        }

        #endregion

        #region - Constructors

        /// <summary>
        /// Neither focusable nor a tab stop, so keyboard navigation skips the item itself.
        /// </summary>
        public Torritix_AlertItem()
        {
            this.Focusable = false;
            this.IsTabStop = false;
        }

        #endregion

        #region - Property Wrappers

        public TorritixAlertType? AlertItemType
        {
            get { return (TorritixAlertType?)GetValue(AlertItemTypeProperty); }
            set { SetValue(AlertItemTypeProperty, value); }
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public AlertCommand Hyperlink
        {
            get { return (AlertCommand)GetValue(HyperlinkProperty); }
            set { SetValue(HyperlinkProperty, value); }
        }
        #endregion
    }
}
