/*
 * A headered list of alert items that classifies itself as showing none, one or several messages,
 * and exposes the type of a single message. Every change to Items recomputes State. AlertType is
 * refreshed only when State actually changes: it is copied from the first item for Single and
 * cleared otherwise. IsInline forces Single whenever any item exists, and each instance starts
 * with its own empty AdditionalAlertControls collection.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace Torritix.Clarity.Controls
{
    public class Torritix_Alert : HeaderedItemsControl
    {
        #region - Dependency Properties

        public static readonly DependencyProperty StateProperty;
        public static readonly DependencyProperty AlertTypeProperty;
        public static readonly DependencyProperty CloseProperty;
        public static readonly DependencyProperty AdditionalControlsProperty;
        public static readonly DependencyProperty IsInlineProperty;

        #endregion

        #region - Static Constructor

        /// <summary>
        /// Besides registering the properties, this points DefaultStyleKey at this type so the
        /// control uses its own theme style rather than HeaderedItemsControl's.
        /// </summary>
        static Torritix_Alert()
        {
            StateProperty =
            DependencyProperty.Register("State",
                                        typeof(TorritixAlertState),
                                        typeof(Torritix_Alert),
                                        new FrameworkPropertyMetadata(TorritixAlertState.None,
                                        FrameworkPropertyMetadataOptions.AffectsRender));

            // Nullable so that null can stand for "no single type", which is what the None and
            // Multiple states produce.
            AlertTypeProperty =
            DependencyProperty.Register("AlertType",
                                        typeof(TorritixAlertType?),
                                        typeof(Torritix_Alert),
                                        new FrameworkPropertyMetadata(null,
                                        FrameworkPropertyMetadataOptions.AffectsRender));

            // Holds a command bundle whose command, parameter and text this class stores but never
            // invokes.
            CloseProperty =
            DependencyProperty.Register("Close",
                                        typeof(AlertCommand),
                                        typeof(Torritix_Alert),
                                        new FrameworkPropertyMetadata(null));

            // Replacing the collection instance re-arranges and redraws the control. The null
            // default is replaced per instance in the constructor.
            AdditionalControlsProperty =
            DependencyProperty.Register("AdditionalControls",
                                        typeof(AdditionalAlertControls),
                                        typeof(Torritix_Alert),
                                        new FrameworkPropertyMetadata(null,
                                        FrameworkPropertyMetadataOptions.AffectsArrange |
                                        FrameworkPropertyMetadataOptions.AffectsRender));

            IsInlineProperty =
            DependencyProperty.Register("IsInline",
                                        typeof(bool),
                                        typeof(Torritix_Alert),
                                        new FrameworkPropertyMetadata(false));

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Torritix_Alert),
                new FrameworkPropertyMetadata(typeof(Torritix_Alert)));
        }

        #endregion

        #region - Constructors

        /// <summary>
        /// A new collection per instance avoids one default object being shared by every alert,
        /// which a non-null metadata default would cause.
        /// </summary>
        public Torritix_Alert()
        {
            AdditionalControls = new AdditionalAlertControls();
        }

        #endregion

        #region - Overrides

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);

            var newState = TorritixAlertState.None;
            if (HasItems)
            {
                // Inline alerts count as Single however many items they hold; three items with
                // IsInline true still give Single, with the type taken from the first item.
                if (IsInline)
                {
                    newState = TorritixAlertState.Single;
                }
                else
                {
                    switch (Items.Count)
                    {
                        case 0:
                            newState = TorritixAlertState.None;
                            break;
                        case 1:
                            newState = TorritixAlertState.Single;
                            break;
                        default:
                            newState = TorritixAlertState.Multiple;
                            break;
                    }
                }
            }
            else
            {
                newState = TorritixAlertState.None;
            }
            // AlertType is derived only on a State transition, for example None to Single or
            // Multiple to Single.
            if (State != newState)
            {
                State = newState;
                if (newState == TorritixAlertState.Single)
                {
                    // The first item is used only if it is an alert item; any other object leaves
                    // AlertType unchanged.
                    var item = Items[0] as Torritix_AlertItem;
                    if (item != null)
                    {
                        AlertType = item.AlertItemType;
                    }
                }
                else
                {
                    AlertType = null;
                }
            }
        }

        #endregion

        #region - Property Wrappers

        public TorritixAlertState State
        {
            get { return (TorritixAlertState)GetValue(StateProperty); }
            private set { SetValue(StateProperty, value); }
        }

        public TorritixAlertType? AlertType
        {
            get { return (TorritixAlertType?)GetValue(AlertTypeProperty); }
            private set { SetValue(AlertTypeProperty, value); }
        }

        public AlertCommand Close
        {
            get { return (AlertCommand)GetValue(CloseProperty); }
            set { SetValue(CloseProperty, value); }
        }

        public AdditionalAlertControls AdditionalControls
        {
            get { return (AdditionalAlertControls)GetValue(AdditionalControlsProperty); }
            set { SetValue(AdditionalControlsProperty, value); }
        }

        public bool IsInline
        {
            get { return (bool)GetValue(IsInlineProperty); }
            set { SetValue(IsInlineProperty, value); }
        }

        #endregion
    }
}
