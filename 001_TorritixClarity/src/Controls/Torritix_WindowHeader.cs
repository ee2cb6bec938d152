/*
 * Provides a title-bar header for a Torritix_Window. Dependency properties carry the icon, title,
 * separators, tooltips, button visibility and enabled flags that the control's style can bind to.
 * When the header loads, it resolves its hosting window into _window. Mouse drags then move that
 * window, and double-clicks toggle maximize. The close, minimize and maximize routed commands are
 * bound on the header itself and act on the same _window field, so they do nothing to the window
 * until Loaded has run. Close first raises the bubbling CloseClick event, and the window closes
 * only if no listener handles it.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;

namespace Torritix.Clarity.Controls
{
    /// <summary>
    /// Tells style tooling that values for WindowHeaderButtonStyle should target
    /// Torritix_WindowHeaderButton.
    /// </summary>
    [StyleTypedPropertyAttribute(Property = "WindowHeaderButtonStyle", StyleTargetType = typeof(Torritix_WindowHeaderButton))]
    public class Torritix_WindowHeader : ContentControl
    {
        /// <summary>
        /// Environment.TickCount taken at the last double-click, in milliseconds. Header_MouseMove
        /// compares against it to block dragging right after a double-click.
        /// </summary>
        private int _lastDoubleClickTickCount = 0;
        /// <summary>
        /// Length of the drag lockout after a double-click. A move must come more than this many
        /// milliseconds later to start DragMove.
        /// </summary>
        private const int DOUBLECLICK_MOVE_COOLDOWN_INTERVAL_MS = 125;
        /// <summary>
        /// Hosting window, resolved on Loaded. It is null before Loaded or when the header sits in
        /// a window of another type, so every window action first checks it.
        /// </summary>
        private Torritix_Window _window;

        public static readonly DependencyProperty IconProperty = 
            DependencyProperty.Register("Icon", typeof(UIElement), typeof(Torritix_WindowHeader), new FrameworkPropertyMetadata(null));

        public UIElement Icon
        {
            get { return (UIElement)this.GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public static readonly DependencyProperty TitleSeparatorProperty =
            DependencyProperty.Register("TitleSeparator", typeof(UIElement), typeof(Torritix_WindowHeader), new FrameworkPropertyMetadata(null));

        public UIElement TitleSeparator
        {
            get { return (UIElement)this.GetValue(TitleSeparatorProperty); }
            set { SetValue(TitleSeparatorProperty, value); }
        }   
        
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(Torritix_WindowHeader), new FrameworkPropertyMetadata(""));

        public string Title
        {
            get { return (string)this.GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly DependencyProperty SecondaryTextProperty =
            DependencyProperty.Register("SecondaryText", typeof(string), typeof(Torritix_WindowHeader), new FrameworkPropertyMetadata(""));

        public string SecondaryText
        {
            get { return (string)this.GetValue(SecondaryTextProperty); }
            set { SetValue(SecondaryTextProperty, value); }
        }   
        
        public static readonly DependencyProperty ControlsSeparatorProperty =
            DependencyProperty.Register("ControlsSeparator", typeof(UIElement), typeof(Torritix_WindowHeader), new FrameworkPropertyMetadata(null));

        public UIElement ControlsSeparator
        {
            get { return (UIElement)this.GetValue(ControlsSeparatorProperty); }
            set { SetValue(ControlsSeparatorProperty, value); }
        }

        /// <summary>
        /// Besides whatever the style does with it, the double-click handler reads this. The
        /// maximize command itself only checks IsMaximizeEnabled.
        /// </summary>
        public static readonly DependencyProperty HasMaximizeProperty =
            DependencyProperty.Register("HasMaximize", typeof(bool), typeof(Torritix_WindowHeader), new FrameworkPropertyMetadata(true));

        public bool HasMaximize
        {
            get { return (bool)this.GetValue(HasMaximizeProperty); }
            set { SetValue(HasMaximizeProperty, value); }
        }

        public static readonly DependencyProperty MaximizeTooltipProperty =
            DependencyProperty.Register("MaximizeTooltip", typeof(string), typeof(Torritix_WindowHeader), new FrameworkPropertyMetadata(""));

        public string MaximizeTooltip
        {
            get { return (string)this.GetValue(MaximizeTooltipProperty); }
            set { SetValue(MaximizeTooltipProperty, value); }
        }

        public static readonly DependencyProperty RestoreTooltipProperty =
            DependencyProperty.Register("RestoreTooltip", typeof(string), typeof(Torritix_WindowHeader), new FrameworkPropertyMetadata(""));

        public string RestoreTooltip
        {
            get { return (string)this.GetValue(RestoreTooltipProperty); }
            set { SetValue(RestoreTooltipProperty, value); }
        }
            
        /// <summary>
        /// Read by Max_CanExecute and the double-click handler. Changing it calls
        /// OnIsEnabledChanged so command sources re-query CanExecute.
        /// </summary>
        public static readonly DependencyProperty IsMaximizeEnabledProperty = 
            DependencyProperty.Register("IsMaximizeEnabled", typeof(bool), typeof(Torritix_WindowHeader), 
            new FrameworkPropertyMetadata(true, new PropertyChangedCallback(OnIsEnabledChanged)));

        public bool IsMaximizeEnabled
        {
            get { return (bool)this.GetValue(IsMaximizeEnabledProperty); }
            set { SetValue(IsMaximizeEnabledProperty, value); }
        }

        public static readonly DependencyProperty HasMinimizeProperty =
            DependencyProperty.Register("HasMinimize", typeof(bool), typeof(Torritix_WindowHeader), new FrameworkPropertyMetadata(true));

        public bool HasMinimize
        {
            get { return (bool)this.GetValue(HasMinimizeProperty); }
            set { SetValue(HasMinimizeProperty, value); }
        }
        
        public static readonly DependencyProperty MinimizeTooltipProperty =
            DependencyProperty.Register("MinimizeTooltip", typeof(string), typeof(Torritix_WindowHeader), new FrameworkPropertyMetadata(""));

        public string MinimizeTooltip
        {
            get { return (string)this.GetValue(MinimizeTooltipProperty); }
            set { SetValue(MinimizeTooltipProperty, value); }
        }
      
        /// <summary>
        /// Read by Min_CanExecute. Changing it triggers a CanExecute re-query through
        /// OnIsEnabledChanged.
        /// </summary>
        public static readonly DependencyProperty IsMinimizeEnabledProperty = 
            DependencyProperty.Register("IsMinimizeEnabled", typeof(bool), typeof(Torritix_WindowHeader), 
            new FrameworkPropertyMetadata(true, new PropertyChangedCallback(OnIsEnabledChanged)));

        public bool IsMinimizeEnabled
        {
            get { return (bool)this.GetValue(IsMinimizeEnabledProperty); }
            set { SetValue(IsMinimizeEnabledProperty, value); }
        }

        public static readonly DependencyProperty HasHelpProperty =
            DependencyProperty.Register("HasHelp", typeof(bool), typeof(Torritix_WindowHeader), new FrameworkPropertyMetadata(true));

        public bool HasHelp
        {
            get { return (bool)this.GetValue(HasHelpProperty); }
            set { SetValue(HasHelpProperty, value); }
        }
        
        public static readonly DependencyProperty HelpTooltipProperty =
            DependencyProperty.Register("HelpTooltip", typeof(string), typeof(Torritix_WindowHeader), new FrameworkPropertyMetadata(""));

        public string HelpTooltip
        {
            get { return (string)this.GetValue(HelpTooltipProperty); }
            set { SetValue(HelpTooltipProperty, value); }
        }

        public static readonly DependencyProperty HasSettingsProperty =
            DependencyProperty.Register("HasSettings", typeof(bool), typeof(Torritix_WindowHeader), new FrameworkPropertyMetadata(true));

        public bool HasSettings
        {
            get { return (bool)this.GetValue(HasSettingsProperty); }
            set { SetValue(HasSettingsProperty, value); }
        }
        
        public static readonly DependencyProperty SettingsTooltipProperty =
            DependencyProperty.Register("SettingsTooltip", typeof(string), typeof(Torritix_WindowHeader), new FrameworkPropertyMetadata(""));

        public string SettingsTooltip
        {
            get { return (string)this.GetValue(SettingsTooltipProperty); }
            set { SetValue(SettingsTooltipProperty, value); }
        }

        public static readonly DependencyProperty HasCloseProperty =
            DependencyProperty.Register("HasClose", typeof(bool), typeof(Torritix_WindowHeader), new FrameworkPropertyMetadata(true));

        public bool HasClose
        {
            get { return (bool)this.GetValue(HasCloseProperty); }
            set { SetValue(HasCloseProperty, value); }
        }

        public static readonly DependencyProperty CloseTooltipProperty =
            DependencyProperty.Register("CloseTooltip", typeof(string), typeof(Torritix_WindowHeader), new FrameworkPropertyMetadata(""));

        public string CloseTooltip
        {
            get { return (string)this.GetValue(CloseTooltipProperty); }
            set { SetValue(CloseTooltipProperty, value); }
        }
            
        /// <summary>
        /// Read by Close_CanExecute. HasClose is not consulted there, so a hidden close button's
        /// command can still be enabled.
        /// </summary>
        public static readonly DependencyProperty IsCloseEnabledProperty = 
            DependencyProperty.Register("IsCloseEnabled", typeof(bool), typeof(Torritix_WindowHeader), 
            new FrameworkPropertyMetadata(true, new PropertyChangedCallback(OnIsEnabledChanged)));
             
        public bool IsCloseEnabled
        {
            get { return (bool)this.GetValue(IsCloseEnabledProperty); }
            set { SetValue(IsCloseEnabledProperty, value); }
        }


        /// <summary>
        /// The default is Light, and the callback runs only when the value changes. A header left
        /// at Light therefore never has its Style assigned by this property.
        /// </summary>
        public static readonly DependencyProperty WindowHeaderTypeProperty =
            DependencyProperty.Register("WindowHeaderType", typeof(TorritixWindowHeaderType), typeof(Torritix_WindowHeader), new FrameworkPropertyMetadata(TorritixWindowHeaderType.Light,
            FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnWindowHeaderTypeChanged)));

        public TorritixWindowHeaderType WindowHeaderType
        {
            get { return (TorritixWindowHeaderType)this.GetValue(WindowHeaderTypeProperty); }
            set { SetValue(WindowHeaderTypeProperty, value); }
        }

        /// <summary>
        /// Replaces the header's whole Style from application resources. Blue picks
        /// ClarityBlueWindowHeader, and any other value picks ClarityLightWindowHeader. If the key
        /// is missing or is not a Style, TryFindResource and the cast yield null, and the header's
        /// Style is set to null.
        /// </summary>
        private static void OnWindowHeaderTypeChanged(DependencyObject instance, DependencyPropertyChangedEventArgs args)
        {
            var header = instance as Torritix_WindowHeader;
            if (header != null)
            {
                switch (header.WindowHeaderType)
                {
                    case TorritixWindowHeaderType.Blue:
                        header.Style = Application.Current.TryFindResource("ClarityBlueWindowHeader") as Style;
                        break;
                    default:
                        header.Style = Application.Current.TryFindResource("ClarityLightWindowHeader") as Style;
                        break;
                }
            }
        }

        /// <summary>
        /// The metadata default is null, and the constructor assigns a fresh collection. Each
        /// header then gets its own list instead of sharing one instance through a reference-type
        /// default.
        /// </summary>
        public static readonly DependencyProperty AdditionalControlsProperty = DependencyProperty.Register(nameof(AdditionalControls), typeof(AdditionalHeaderControls), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

        public AdditionalHeaderControls AdditionalControls
        {
            get { return (AdditionalHeaderControls)this.GetValue(AdditionalControlsProperty); }
            set { SetValue(AdditionalControlsProperty, value); }
        }

        public static readonly DependencyProperty WindowHeaderButtonStyleProperty = DependencyProperty.Register("WindowHeaderButtonStyle", typeof(Style), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public Style WindowHeaderButtonStyle
        {
            get { return (Style)this.GetValue(WindowHeaderButtonStyleProperty); }
            set { SetValue(WindowHeaderButtonStyleProperty, value); }
        }

        /// <summary>
        /// Shared callback for the three Is*Enabled properties. It asks WPF's CommandManager to
        /// re-run CanExecute handlers, so buttons bound to the close, minimize and maximize
        /// commands update their enabled state straight away.
        /// </summary>
        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Stored only; nothing in this class executes it. The style decides where it is used.
        /// </summary>
        public static readonly DependencyProperty HelpButtonCommandProperty = DependencyProperty.Register(
            "HelpButtonCommand", typeof(ICommand), typeof(Torritix_WindowHeader), new FrameworkPropertyMetadata(null));

        public ICommand HelpButtonCommand
        {
            get { return (ICommand)this.GetValue(HelpButtonCommandProperty); }
            set { SetValue(HelpButtonCommandProperty, value); }
        }
        public static readonly DependencyProperty HelpButtonCommandParameterProperty = DependencyProperty.Register(
            "HelpButtonCommandParameter", typeof(object), typeof(Torritix_WindowHeader), new FrameworkPropertyMetadata(null));

        public object HelpButtonCommandParameter
        {
            get { return this.GetValue(HelpButtonCommandParameterProperty); }
            set { SetValue(HelpButtonCommandParameterProperty, value); }
        }


        /// <summary>
        /// Stored only, like HelpButtonCommand. This class never invokes it.
        /// </summary>
        public static readonly DependencyProperty SettingsButtonCommandProperty = DependencyProperty.Register(
            "SettingsButtonCommand", typeof(ICommand), typeof(Torritix_WindowHeader), new FrameworkPropertyMetadata(null));

        public ICommand SettingsButtonCommand
        {
            get { return (ICommand)this.GetValue(SettingsButtonCommandProperty); }
            set { SetValue(SettingsButtonCommandProperty, value); }
        }
        public static readonly DependencyProperty SettingsButtonCommandParameterProperty = DependencyProperty.Register(
            "SettingsButtonCommandParameter", typeof(object), typeof(Torritix_WindowHeader), new FrameworkPropertyMetadata(null));

        public object SettingsButtonCommandParameter
        {
            get { return this.GetValue(SettingsButtonCommandParameterProperty); }
            set { SetValue(SettingsButtonCommandParameterProperty, value); }
        }

        /// <summary>
        /// Close Event
        /// </summary>
        public static void AddCloseClickHandler(DependencyObject d, RoutedEventHandler handler)
        {
            UIElement element = d as UIElement;
            if (element != null)
            {
                element.AddHandler(Torritix_WindowHeader.CloseClickEvent, handler);
            }
        }

        /// <summary>
        /// Counterpart of AddCloseClickHandler. It does nothing for non-UIElement objects.
        /// </summary>
        public static void RemoveCloseClickHandler(DependencyObject d, RoutedEventHandler handler)
        {
            UIElement element = d as UIElement;
            if (element != null)
            {
                element.RemoveHandler(Torritix_WindowHeader.CloseClickEvent, handler);
            }
        }

        /// <summary>
        /// CLR wrapper so code can subscribe to CloseClick directly on the header.
        /// </summary>
        public event RoutedEventHandler CloseClick
        {
            add { AddHandler(Torritix_WindowHeader.CloseClickEvent, value); }
            remove { RemoveHandler(Torritix_WindowHeader.CloseClickEvent, value); }
        }

        /// <summary>
        /// Bubbles from the header up its ancestors. A listener that sets Handled stops
        /// Close_Executed from closing the window, which lets a host veto or replace the close.
        /// </summary>
        public static readonly RoutedEvent CloseClickEvent = EventManager.RegisterRoutedEvent(
            "CloseClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Torritix_WindowHeader));

        /// <summary>
        /// The command bindings sit on the header, so WindowCommands raised from elements inside
        /// the header route up to these handlers. Commands raised outside the header's subtree
        /// never reach them.
        /// </summary>
        public Torritix_WindowHeader() : base()
        {
            this.MouseMove += new MouseEventHandler(Header_MouseMove);
            this.MouseDoubleClick += new MouseButtonEventHandler(Header_MouseDoubleClick);
            this.Loaded += new RoutedEventHandler(Torritix_WindowHeader_Loaded);
      
            this.CommandBindings.Add(new CommandBinding(WindowCommands.CloseCommand, Close_Executed, Close_CanExecute));
            this.CommandBindings.Add(new CommandBinding(WindowCommands.MinimizeCommand, Min_Executed, Min_CanExecute));
            this.CommandBindings.Add(new CommandBinding(WindowCommands.MaximizeCommand, Max_Executed, Max_CanExecute));
            // Setting a per-instance collection here is what makes AdditionalControls non-null for
            // normal use, despite its null default.
            AdditionalControls = new AdditionalHeaderControls();
        }

        /// <summary>
        /// Supplies NoOffscreenChildrenAutomationPeer instead of the default ContentControl peer
        /// for UI Automation clients.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new NoOffscreenChildrenAutomationPeer(this);
        }

        #region Event Handlers

        private void Header_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // when maximized, double click will restore the window and place the cursor in the middle of the header instead of on
            // its original position. We prevent starting a Move operation for 125ms after a double click on the header, so 
            // users can apply double click at a time
            _lastDoubleClickTickCount = System.Environment.TickCount;
            // Like the maximize command, a double click does nothing while maximize is hidden or disabled
            if (this.HasMaximize && this.IsMaximizeEnabled) DoMaximizeRestoreWindow();
            // Stops the double-click from routing further up to ancestors.
            e.Handled = true;
        }

        /// <summary>
        /// Loaded can fire again when the header is re-added to a tree, and each time _window is
        /// re-resolved. Window.GetWindow finds the hosting window, and the cast leaves null for any
        /// window that is not a Torritix_Window.
        /// </summary>
        private void Torritix_WindowHeader_Loaded(object sender, RoutedEventArgs e)
        {
            _window = Window.GetWindow(this) as Torritix_Window;
        }

        /// <summary>
        /// Example: a double-click at tick 10,000 followed by a move at 10,100 gives 100, which is
        /// not over 125, so nothing happens. A move at 10,130 gives 130 and starts a drag. The
        /// LeftButton check matters because DragMove throws when the left button is not down.
        /// </summary>
        private void Header_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && Environment.TickCount - _lastDoubleClickTickCount > DOUBLECLICK_MOVE_COOLDOWN_INTERVAL_MS)
            {
                if (null != _window)
                {
                    // A maximized window is first restored so it can be moved. Top is set to 0
                    // before the state change, so the restored window takes that vertical position
                    // rather than its earlier one.
                    if (_window.WindowState == WindowState.Maximized)
                    {
                        _window.Top = 0;
                        _window.WindowState = WindowState.Normal;
                    }
                    // DragMove blocks while the user drags and returns when the button is
                    // released.
                    _window.DragMove();                
                }
            }
        }

        /// <summary>
        /// Only a CloseClick that no listener handles lets the window close. When a listener
        /// handles it, or no window is known, the command's Handled flag stays false, and the Close
        /// command keeps routing to ancestors that may bind it.
        /// </summary>
        private void Close_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            RoutedEventArgs evt = new RoutedEventArgs(Torritix_WindowHeader.CloseClickEvent, this);
            this.RaiseEvent(evt);

            if (!evt.Handled && null != _window)
            {
                _window.Close();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Enabled state comes solely from IsCloseEnabled, whatever HasClose is.
        /// </summary>
        private void Close_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.IsCloseEnabled;
        }

        /// <summary>
        /// When _window is null the command stays unhandled and continues routing.
        /// </summary>
        private void Min_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (null != _window)
            {
                _window.WindowState = WindowState.Minimized;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Enabled state comes solely from IsMinimizeEnabled. HasMinimize is not checked.
        /// </summary>
        private void Min_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.IsMinimizeEnabled;
        }
        
        /// <summary>
        /// Unlike close and minimize, this marks the command handled even when no window was found.
        /// </summary>
        private void Max_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DoMaximizeRestoreWindow();
            e.Handled = true;
        }

        /// <summary>
        /// Only IsMaximizeEnabled is checked here. The double-click path additionally requires
        /// HasMaximize.
        /// </summary>
        private void Max_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.IsMaximizeEnabled;
        }

        /// <summary>
        /// Toggle shared by the maximize command and the double-click handler. Maximized becomes
        /// Normal, and every other state, including Minimized, becomes Maximized.
        /// </summary>
        private void DoMaximizeRestoreWindow()
        {
            if (null != _window)
            {
                if (_window.WindowState == WindowState.Maximized)
                {
                    _window.WindowState = WindowState.Normal;
                }
                else
                {
                    _window.WindowState = WindowState.Maximized;
                }
            }
        }
        #endregion
    }
}
