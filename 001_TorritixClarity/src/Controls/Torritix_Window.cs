/*
 * Keeps static stacks of windows keyed by a per-window id, so a top-level window and the dialogs
 * shown over it share one stack whose top is the owner of the next dialog. A non-modal window
 * joins its stack when it first becomes visible. ShowDialog pushes the dialog onto its owner's
 * stack and shades the owner, then pops it and removes the shade when the modal loop ends or the
 * dialog closes. Separately, a size-changed handler clamps the window to the screen, a window-procedure
 * hook rewrites the maximize bounds for the current monitor, and template edge parts start a
 * system resize by sending a syscommand message.
 */
namespace Torritix.Clarity.Controls {
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;

    /// <summary>
    /// Represents a Torritix Window.
    /// </summary>
    [TemplatePart(Name = "PART_ContentShade", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ResizeTopEdge", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ResizeBottomEdge", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ResizeLeftEdge", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ResizeRightEdge", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ResizeTopLeftCorner", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ResizeTopRightCorner", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ResizeBottomLeftCorner", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ResizeBottomRightCorner", Type = typeof(FrameworkElement))]
    public class Torritix_Window : Window {
        /// <summary>
        /// SendResizeWindowMessage adds these values to a fixed base, so the numbers themselves
        /// matter: each edge or corner must give a distinct command parameter.
        /// </summary>
        private enum ResizeDirectionValue {
            Left = 1,
            Right = 2,
            Top = 3,
            TopLeft = 4,
            TopRight = 5,
            Bottom = 6,
            BottomLeft = 7,
            BottomRight = 8
        }

        #region Members
        /// <summary>
        /// Captured in OnSourceInitialized and zero before then; the WndProc handle check and
        /// SendResizeWindowMessage both depend on it.
        /// </summary>
        private IntPtr _hwnd = IntPtr.Zero;

        /// <summary>
        /// Shared by every instance and keyed by WindowStackId. The top of each stack is the most
        /// recently pushed window, and it becomes the owner when a dialog asks for that id.
        /// </summary>
        private static Dictionary<string, Stack<Torritix_Window>> __windowStacks = new Dictionary<string, Stack<Torritix_Window>>();
        /// <summary>
        /// Assigned when a stack is created while there is none, and cleared when a top-level
        /// window of that stack closes; ShowDialog with no id takes its top as the owner.
        /// </summary>
        private static Stack<Torritix_Window> __defaultWindowStack = null;
        /// <summary>
        /// The window's own stack for a top-level window, or the owner's stack shared by reference
        /// for a dialog.
        /// </summary>
        Stack<Torritix_Window> _windowStack = null;

        /// <summary>
        /// Set only when a dialog is shown with a non-null owner; OnClosed uses it to remove the
        /// owner's shade.
        /// </summary>
        Torritix_Window _owner = null;

        /// <summary>
        /// PART_ContentShade from the template. It is null when the template lacks that part, and
        /// then ShadeDown and ShadeUp do nothing.
        /// </summary>
        FrameworkElement _shade = null;
        #endregion Members

        /// <summary>
        /// Dependency Property for the GripBrush Property
        /// </summary>
        public static readonly DependencyProperty GripBrushProperty =
			DependencyProperty.Register("GripBrush", typeof(Brush), typeof(Torritix_Window), new FrameworkPropertyMetadata(null));
        
        /// <summary>
        /// Dependency Property for the AutoShrinkToDisplaySize Property
        /// </summary>
        public static readonly DependencyProperty AutoShrinkToDisplaySizeProperty =
			DependencyProperty.Register("AutoShrinkToDisplaySize", typeof(bool), typeof(Torritix_Window), new FrameworkPropertyMetadata(true));

		/// <summary>
		/// A change replaces the whole Style through WindowTypeChanged, so a Style assigned
		/// directly is overwritten when the type changes.
		/// </summary>
		public static readonly DependencyProperty WindowTypeProperty =
			DependencyProperty.Register("WindowType", typeof(TorritixWindowType), typeof(Torritix_Window),
				new FrameworkPropertyMetadata(TorritixWindowType.Standard, FrameworkPropertyMetadataOptions.AffectsRender, WindowTypeChanged));

		/// <summary>
		/// Static, so it applies to every instance; when true (set by the static constructor), a
		/// dialog that gets a native owner is hidden from the taskbar.
		/// </summary>
		public static bool ApplyWin10TabletModeDialogBehaviorFix { get; set; }

		#region Properties
		/// <summary>
		/// Gets or sets the GripBrush
		/// </summary>
		public Brush GripBrush
		{
			set { SetValue(GripBrushProperty, value); }
			
			get { return (Brush)GetValue(GripBrushProperty); }
		}

        /// <summary>
        /// Gets or sets a value indicating if the window should auto shrink
        /// to the size of the user's display when the user resizes the window 
        /// to be normal and larger than the display.
        /// </summary>
		public bool AutoShrinkToDisplaySize
		{
			set { SetValue(AutoShrinkToDisplaySizeProperty, value); }
			
			get { return (bool)GetValue(AutoShrinkToDisplaySizeProperty); }
		}

		public TorritixWindowType WindowType
		{
			get { return (TorritixWindowType)GetValue(WindowTypeProperty); }
			set { SetValue(WindowTypeProperty, value); }
		}

		/// <summary>
		/// TryFindResource returns null for a missing key, and the window would then get a null
		/// Style; Standard and any unlisted value both map to the light style.
		/// </summary>
		private static void WindowTypeChanged(DependencyObject instance, DependencyPropertyChangedEventArgs args)
		{
			Torritix_Window win = instance as Torritix_Window;

			if (win != null) {
				switch (win.WindowType) {
					case TorritixWindowType.Standard:
						win.Style = Application.Current.TryFindResource("ClarityLightWindow") as Style;
						break;
					case TorritixWindowType.Blue:
						win.Style = Application.Current.TryFindResource("ClarityBlueWindow") as Style;
						break;
					default:
						win.Style = Application.Current.TryFindResource("ClarityLightWindow") as Style;
						break;
				}
			}
		}
        #endregion Properties


        /// <summary>
        /// Static constructor.
        /// </summary>
        static Torritix_Window() {
            // Makes the theme style keyed by this type apply instead of the plain Window style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Torritix_Window), new FrameworkPropertyMetadata(typeof(Torritix_Window)));

			ApplyWin10TabletModeDialogBehaviorFix = true;
		}
        
        /// <summary>
        /// Initializes an instance of the Torritix_Window class.
        /// </summary>
        public Torritix_Window() 
            : base() {

            ShowInTaskbar = true;
            // A fresh GUID gives each top-level window its own stack; subclasses can replace it
            // through the protected setter before the window is shown.
            WindowStackId = Guid.NewGuid().ToString();
            SizeChanged += new SizeChangedEventHandler(HandleSizeChanged);

            IsClosing = false;
            IsModal = false;

			// Needed here because WindowTypeChanged does not fire for the default Standard value,
			// so without this line a new window would never get the light style.
			this.Style = Application.Current.TryFindResource("ClarityLightWindow") as Style;

			// Non-modal windows register their stack through this handler when they first become
			// visible.
			this.IsVisibleChanged += HandleIsVisibleChanged;
        }

        #region Window Positioning
        public string WindowStackId {
            get;
            protected set;
        }

        public bool IsClosing {
            get;
            protected set;
        }

        /// <summary>
        /// Set by ShowDialog(owner). OnClosed uses it to choose between popping the dialog and
        /// removing the registry entry, and HandleIsVisibleChanged uses it to skip stack setup for
        /// dialogs.
        /// </summary>
        public bool IsModal {
            get;
            protected set;
        }
		#endregion Window Positioning
        

        #region Show/Close/Hide Overrides
        /// <summary>
        /// Setup the appropriate window stack as needed.
        /// </summary>
		private void SetupWindowStack() {
            // An empty id means the window never joins any stack.
            if (string.IsNullOrEmpty(WindowStackId))
                return;

			// Runs at most once per instance because _windowStack is kept. A second window with
			// the same id joins the existing stack instead of replacing it.
			if (_windowStack == null) {
				// Get the window stack and push this dialog on it
				if (__windowStacks.ContainsKey(WindowStackId)) {
					_windowStack = __windowStacks[WindowStackId];
				} else {
					_windowStack = new Stack<Torritix_Window>();
					__windowStacks.Add(WindowStackId, _windowStack);

					// A new stack becomes the default only when there is none.
					if (__defaultWindowStack == null)
						__defaultWindowStack = _windowStack;
				}

				_windowStack.Push(this);
			}
        }

        /// <summary>
        /// Runs however the Window closes: Close, the title bar or Alt+F4. If the Window is modal, we need to clean up.
        /// </summary>
        protected override void OnClosed(EventArgs e) {
			IsClosing = true;

			// A top-level window drops its whole registry entry and, if its stack is the default,
			// the default pointer. The stack object stays reachable through its dialogs only.
			if (!IsModal) {  //Non-dialogs
				// HandleIsVisibleChanged will setup a window stack when the window is open
				// so we need to clean that up based on the id
				if (_windowStack != null) {
					__windowStacks.Remove(WindowStackId);
					if (_windowStack == __defaultWindowStack) __defaultWindowStack = null;
				}
			} else {  //Dialog boxes
				// Pop it off the dialog stack
				if (_owner != null && _windowStack.Peek() == this) {
					_owner.ShadeUp();
					_windowStack.Pop();
				}
			}

            base.OnClosed(e);
        }


        /// <summary>
        /// Show as a dialog box owned by the top-most window on the default window stack.
        /// </summary>
        /// <returns></returns>
        public new bool? ShowDialog() {
            // An empty id routes to the default stack in the overload below.
            return ShowDialog(string.Empty);
        }

        /// <summary>
        /// Show as a dialog box owned by the top-most window on the specified window stack.
        /// </summary>
        /// <param name="windowStackId">The window stack to look on for the owner. If null or empty,
        /// the default window stack.
        /// </param>
        /// <returns></returns>
        public bool? ShowDialog(string windowStackId) {
			
			Torritix_Window owner = null;
			// If a main window was shown first and a dialog is already open over it, Peek returns
			// that dialog, so the new one nests on top. With no default stack, an unknown id or an
			// emptied stack, the owner stays null and the dialog shows without stacking or shading.
			if ( string.IsNullOrEmpty(windowStackId) && __defaultWindowStack != null && __defaultWindowStack.Count > 0) {
				owner = __defaultWindowStack.Peek();
			} else if (!string.IsNullOrEmpty(windowStackId) && __windowStacks.ContainsKey(windowStackId) && __windowStacks[windowStackId].Count > 0) {
				owner = __windowStacks[windowStackId].Peek();
			}

			return ShowDialog(owner);
    }

        /// <summary>
        /// Show as a dialog box owned by the specified window.
        /// </summary>
        /// <param name="owner">The owning window.</param>
        /// <returns></returns>
        public bool? ShowDialog(Torritix_Window owner) {
			// Set before the window becomes visible so HandleIsVisibleChanged does not build a
			// separate stack for the dialog.
			IsModal = true;

			if (owner != null) {
				_owner = owner;
				// Ensures the owner has a stack (it does nothing if the owner already has one);
				// the dialog then shares that same stack object.
				owner.SetupWindowStack();
				_windowStack = owner._windowStack;

				try {
					WindowInteropHelper myIOHelper = new WindowInteropHelper(this);
					IntPtr ownerIOHandle = (new WindowInteropHelper(owner)).Handle;
					// The owner's handle is zero if it has no window source yet; then no native
					// owner is set and the taskbar setting is left alone.
					if (ownerIOHandle != IntPtr.Zero) {
						myIOHelper.Owner = ownerIOHandle;
						if (ApplyWin10TabletModeDialogBehaviorFix) {
							ShowInTaskbar = false;
						}
					}
				} catch (Exception) {
					// If we can't parent, ignore the exception. All that means 
					// is uncontrolled detachment of the child dialog from its owner.
				}

				// Shading and pushing happen before the modal loop, so while the dialog is open it
				// is the stack top and becomes the owner of any nested dialog.
				owner.ShadeDown();
				_windowStack.Push(this);

				// Only for CenterOwner, and only when the size is unset (NaN) or at least the
				// owner's. For example, owner width 1000 with MinWidth 300 gives 850; owner width
				// 400 gives 250, which is below 300, so the width becomes 300. A smaller explicit
				// width is kept.
				if (WindowStartupLocation == WindowStartupLocation.CenterOwner) {
					try {
						// If no width is specified with a XAML width=Auto setting
						// Width will return Double.NaN
						if ( double.IsNaN(Width) || Width >= _owner.ActualWidth) {
							double ws = _owner.ActualWidth - 150;
							if (ws >= MinWidth ) {
								Width = ws;
							} else {
								Width = MinWidth;
							}
						}

						// If no height is specified with a XAML width=Auto setting
						// Height will return Double.NaN
						if (double.IsNaN( Height) || Height >= _owner.ActualHeight) {
							double hs = _owner.ActualHeight - 150;
							if (hs >= MinHeight) {
								Height = hs;
							} else {
								Height = MinHeight;
							}
						}
					} catch (Exception) {
						// If this fails ignore it. All it does is makes the dialog
						// bigger.  At worst the dialog will be the same size every time.
					}
				}
			}

			// Blocks until the dialog closes.
			bool? retVal = base.ShowDialog();

			// Remove the dialog from the stack.
            if (owner != null) { 
                // OnClosed may already have popped and removed the shade; this check skips that case
                // and also an empty stack.
                if (_windowStack.Count > 0 && _windowStack.Peek() == this)
                {
                    owner.ShadeUp();
                    _windowStack.Pop();
                }
		}

			return retVal;
        }


		#endregion Show/Close/Hide Overrides


		#region UI Handlers
		public override void OnApplyTemplate() {
            base.OnApplyTemplate();

            // Missing parts come back null and are skipped when handlers are attached.
            _shade = this.Template.FindName("PART_ContentShade", this) as FrameworkElement;

            // Window resize handles
            List<FrameworkElement> resizeHandles = new List<FrameworkElement>();
            resizeHandles.Add(this.Template.FindName("PART_ResizeTopEdge", this) as FrameworkElement);
            resizeHandles.Add(this.Template.FindName("PART_ResizeBottomEdge", this) as FrameworkElement);
            resizeHandles.Add(this.Template.FindName("PART_ResizeLeftEdge", this) as FrameworkElement);
            resizeHandles.Add(this.Template.FindName("PART_ResizeRightEdge", this) as FrameworkElement);
            resizeHandles.Add(this.Template.FindName("PART_ResizeTopLeftCorner", this) as FrameworkElement);
            resizeHandles.Add(this.Template.FindName("PART_ResizeTopRightCorner", this) as FrameworkElement);
            resizeHandles.Add(this.Template.FindName("PART_ResizeBottomLeftCorner", this) as FrameworkElement);
            resizeHandles.Add(this.Template.FindName("PART_ResizeBottomRightCorner", this) as FrameworkElement);

            foreach (FrameworkElement resizeHandle in resizeHandles) {
                if (resizeHandle != null) {
                    // PreviewMouseDown tunnels, so the handler sees the press before elements
                    // inside the handle can handle it.
                    resizeHandle.PreviewMouseDown += HandleResizeWindow;
                }
            }
        }

        protected override void OnSourceInitialized(EventArgs e) {
            base.OnSourceInitialized(e);

			// The native handle exists only from this point; the hook then receives every message
			// sent to this window.
			_hwnd = new WindowInteropHelper(this).Handle;
			HwndSource source = HwndSource.FromHwnd(_hwnd);
			source.AddHook(WndProc);
		}

        /// <summary>
        /// When the window is sized to something bigger than the available space,
        /// shrink the window to the available space.
        /// </summary>
        void HandleSizeChanged(object sender, SizeChangedEventArgs e) {
            // With auto-shrink off, the window may stay larger than the screen.
            if (!AutoShrinkToDisplaySize) {
                return;
            }
			// If multi-monitered, the width/height is the vitual resolution (the size or user's display)
			// If not multi-monitored, the width/height is the primaryScreen width/height
			if (SystemParameters.PrimaryScreenHeight == SystemParameters.VirtualScreenHeight &&
				SystemParameters.PrimaryScreenWidth == SystemParameters.VirtualScreenWidth) {
				// BUT, if the user has the Windows TaskBar NOT set to "auto-hide", then things
				// get a bit metric bassackwards. Adjust for this situation as needed.
				if (SystemParameters.WorkArea.Width < Width) {
					// With one monitor the clamp uses the work area, which leaves out the taskbar.
					// For example, a work area of 1920x1040 with a window height of 1200 sets the
					// height to 1040 and Top to the work area's top. Setting Width raises
					// SizeChanged again, but the window then fits and nothing changes.
					Width = SystemParameters.WorkArea.Width;
					Left = SystemParameters.WorkArea.Left;
				}
				if (SystemParameters.WorkArea.Height < Height) {
					Height = SystemParameters.WorkArea.Height;
					// The "Top" isn't automatically set to the "workArea.Top" in the previous
					// adjustments like the "Left" is, so set it to match here.
					Top = SystemParameters.WorkArea.Top ;
				}


			} else {
				// With several monitors the clamp is against the whole virtual screen and its
				// origin, not a single monitor.
				if (SystemParameters.VirtualScreenWidth < Width) {
					Width = SystemParameters.VirtualScreenWidth;
					Left = SystemParameters.VirtualScreenLeft;
				}
				if (SystemParameters.VirtualScreenHeight < Height) {
					Height = SystemParameters.VirtualScreenHeight;
					Top = SystemParameters.VirtualScreenTop;
				}
			}
				
		}

        /// <summary>
        /// Whenever we become visible and aren't a dialog ensure we have a window stack.
        /// </summary>
        void HandleIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
			// Fires on every visibility change, but SetupWindowStack registers the window only
			// once.
			if (IsVisible && !IsModal) {
				SetupWindowStack();
            }
        }

        /// <summary>
        /// If the window isn't maximized, the mouse is over a resize UI element,
        /// and the primary mouse button is down tell Windows we want to resize the
        /// window using the UI element.
        /// </summary>
        /// <param name="sender">Ignored.</param>
        /// <param name="ea">The mouse button event args. Expected to have ChangedButton == Left.</param>
        void HandleResizeWindow(object sender, MouseButtonEventArgs ea) {
            // Only a left-button press starts a resize. The sender's Name must exactly match a
            // template part name; any other name is ignored.
            if (ea.ButtonState == MouseButtonState.Pressed && ea.ChangedButton == MouseButton.Left) {
                // Determine direction of resize from resize UI element name.
                FrameworkElement uiElement = sender as FrameworkElement;
                if (uiElement != null) {
                    switch (uiElement.Name) {
                        case "PART_ResizeTopEdge":
                            SendResizeWindowMessage(ResizeDirectionValue.Top);
                            break;
                        case "PART_ResizeBottomEdge":
                            SendResizeWindowMessage(ResizeDirectionValue.Bottom);
                            break;
                        case "PART_ResizeLeftEdge":
                            SendResizeWindowMessage(ResizeDirectionValue.Left);
                            break;
                        case "PART_ResizeRightEdge":
                            SendResizeWindowMessage(ResizeDirectionValue.Right);
                            break;
                        case "PART_ResizeTopLeftCorner":
                            SendResizeWindowMessage(ResizeDirectionValue.TopLeft);
                            break;
                        case "PART_ResizeTopRightCorner":
                            SendResizeWindowMessage(ResizeDirectionValue.TopRight);
                            break;
                        case "PART_ResizeBottomLeftCorner":
                            SendResizeWindowMessage(ResizeDirectionValue.BottomLeft);
                            break;
                        case "PART_ResizeBottomRightCorner":
                            SendResizeWindowMessage(ResizeDirectionValue.BottomRight);
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        #endregion UI Handlers



        //-----------------------------------------------------------------------
        // Private methods.
        //-----------------------------------------------------------------------
        #region private methods
        private void SendResizeWindowMessage(ResizeDirectionValue resizeDirection) {
            uint WM_SYSCOMMAND = 0x00000112;
            // wParam is the base plus the direction value, e.g. BottomRight (8) gives 61448. _hwnd
            // is set only in OnSourceInitialized, so this needs the window to have a source.
            WinAPI.SendMessage(_hwnd, WM_SYSCOMMAND, (IntPtr)(61440 + (int)resizeDirection), IntPtr.Zero);
        }

        /// <summary>
        /// Acts only on GETMINMAXINFO for this window's own handle. handled stays false, so WPF and
        /// default processing still receive the message with the rewritten structure.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) {
            if (hwnd == _hwnd) {
                switch ((WM)msg) {
                    case WM.GETMINMAXINFO:
                        // Get min/max positions and sizes from the client area
                        // before WPF can make its messed up guesses.
                        HandleGetMinMaxInfo(wParam, lParam);
                        handled = false;
                        break;
                    default:
                        break;
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Reads MINMAXINFO from lParam and sets the maximize position and size from the nearest
        /// monitor's work area, relative to the monitor's origin. For example, with a 1920x1080
        /// monitor and a 40-pixel taskbar at the top, the position becomes (0,40) and the size
        /// 1920x1040, so maximizing fills the work area rather than the whole monitor.
        /// </summary>
        private IntPtr HandleGetMinMaxInfo(IntPtr wParam, IntPtr lParam) {
            MINMAXINFO minmaxinfo = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

            uint MONITOR_DEFAULTTONEAREST = 0x00000002;
            IntPtr monitor = WinAPI.MonitorFromWindow(_hwnd, MONITOR_DEFAULTTONEAREST);

            if (monitor != IntPtr.Zero) {
                MONITORINFO monitorInfo = WinAPI.GetMonitorInfo(monitor);
                RECT rcWorkArea = monitorInfo.rcWork;
                RECT rcMonitorArea = monitorInfo.rcMonitor;

                minmaxinfo.ptMaxPosition.x = Math.Abs(rcWorkArea.Left - rcMonitorArea.Left);
                minmaxinfo.ptMaxPosition.y = Math.Abs(rcWorkArea.Top - rcMonitorArea.Top);
                minmaxinfo.ptMaxSize.x = Math.Abs(rcWorkArea.Right - rcWorkArea.Left);
                minmaxinfo.ptMaxSize.y = Math.Abs(rcWorkArea.Bottom - rcWorkArea.Top);
            }

            // Writes the changed structure back into the caller's buffer so the values take
            // effect.
            Marshal.StructureToPtr(minmaxinfo, lParam, true);
            return IntPtr.Zero;
        }

        /// <summary>
        /// Show the shade above this window's content.
        /// </summary>
		public void ShadeDown() {
			if (_shade != null) {
				_shade.Visibility = Visibility.Visible;
			}
		}

        /// <summary>
        /// Hide the shade above this window's content.
        /// </summary>
        public void ShadeUp() {
            if (_shade != null) {
                _shade.Visibility = Visibility.Collapsed;
            }
        }

		public static void CloseAll()
		{
			if (__windowStacks.Count == 0) { return; }

			// The keys are copied first because Close on a top-level window removes its entry from
			// __windowStacks, which would break enumerating the live key collection.
			List<string> stackIds = new List<string>(__windowStacks.Keys);
			foreach (var stackId in stackIds)
			{
				Stack<Torritix_Window> windowStack = __windowStacks[stackId];
				while (windowStack.Count > 0) {
					windowStack.Pop().Close();
				}
			}
		}
        #endregion private methods
	}
}
