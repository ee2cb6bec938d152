/*
 * A bindable bundle of a command, its parameter and target, plus display text and a tooltip;
 * alerts use it for their close and link actions. As a DependencyObject, each part can be bound in
 * markup. It implements ICommandSource only by exposing these values and runs nothing itself.
 */
using System.Windows;
using System.Windows.Input;

namespace Torritix.Clarity.Controls
{
    public class AlertCommand : DependencyObject, ICommandSource
    {
        #region - Dependency Properties

        /// <summary>
        /// Consumers of ICommandSource read Command, CommandParameter and CommandTarget together;
        /// all three default to null.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command", typeof(ICommand), typeof(AlertCommand), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(AlertCommand),
            new PropertyMetadata(null));

        public static readonly DependencyProperty CommandTargetProperty =
            DependencyProperty.Register("CommandTarget", typeof(IInputElement), typeof(AlertCommand),
            new PropertyMetadata(null));

        /// <summary>
        /// Text is the label for the action. Tooltip is typed as object, so it can hold any
        /// content, not only a string.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(AlertCommand),
            new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty TooltipProperty =
            DependencyProperty.Register("Tooltip", typeof(object), typeof(AlertCommand),
            new FrameworkPropertyMetadata(null));

        #endregion

        #region - Property Wrappers

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public IInputElement CommandTarget
        {
            get { return (IInputElement)GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public object Tooltip
        {
            get { return GetValue(TooltipProperty); }
            set { SetValue(TooltipProperty, value); }
        }

        #endregion
    }
}
