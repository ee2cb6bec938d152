/*
 * A tooltip with a title and a title brush whose style is swapped when its type changes.
 * OnApplyTemplate finds the top and bottom tail parts, and OnOpened uses them. When the tooltip
 * opens, it shows the bottom tail if the target lies at or below its own top edge and the top tail
 * otherwise, then slides the visible tail sideways toward the target, clamped inside the tooltip's
 * width. If either tail part is missing or there is no placement target, the tails stay as the
 * template left them.
 */
namespace Torritix.Clarity.Controls {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Represents a torritix tool tip user control.
    /// </summary>
    [TemplatePart(Name = "PART_Top_Tail", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_Bottom_Tail", Type = typeof(FrameworkElement))]
    public class Torritix_ToolTip : ToolTip {
        /// <summary>
        /// Dependency Property for the ToolTipType Property
        /// </summary>
        public static readonly DependencyProperty ToolTipTypeProperty =
			DependencyProperty.Register("ToolTipType", typeof(TorritixToolTipType), typeof(Torritix_ToolTip),
				new FrameworkPropertyMetadata(TorritixToolTipType.Standard, FrameworkPropertyMetadataOptions.AffectsRender, ToolTipTypeChanged));

        /// <summary>
        /// Dependency Property for the Title Property
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(Torritix_ToolTip),
				new FrameworkPropertyMetadata(""));

        /// <summary>
        /// Dependency Property for the TitleBrush Property
        /// </summary>
        public static readonly DependencyProperty TitleBrushProperty =
			DependencyProperty.Register("TitleBrush", typeof(Brush), typeof(Torritix_ToolTip),
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// Static constructor.
        /// </summary>
        static Torritix_ToolTip() {
            // Makes the theme style keyed by this type apply instead of the plain ToolTip style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Torritix_ToolTip), new FrameworkPropertyMetadata(typeof(Torritix_ToolTip)));
        }

        #region Properties
		/// <summary>
		/// Gets or sets the type.
		/// </summary>
		public TorritixToolTipType ToolTipType
		{
			get { return (TorritixToolTipType)GetValue(ToolTipTypeProperty); }
			set { SetValue(ToolTipTypeProperty, value);}
		}

		/// <summary>
		/// Both branches use the same resource key, so every type gets StandardToolTip; a missing
		/// key gives a null Style.
		/// </summary>
		private static void ToolTipTypeChanged(DependencyObject instance, DependencyPropertyChangedEventArgs args)
		{
			Torritix_ToolTip tt = instance as Torritix_ToolTip;
			if (tt != null) {
				TorritixToolTipType tipType = tt.ToolTipType;
				if (tipType == TorritixToolTipType.Standard) {
					tt.Style = Application.Current.TryFindResource("StandardToolTip") as Style;
				}
				else {
					tt.Style = Application.Current.TryFindResource("StandardToolTip") as Style;
				}
			}
		}

        /// <summary>
        /// Gets or sets the Title
        /// </summary>
		public string Title
		{
			set { SetValue(TitleProperty, value); }
			
			get { return (string)GetValue(TitleProperty); }
		}

        /// <summary>
        /// Gets or sets the TitleBrush
        /// </summary>
		public Brush TitleBrush
		{
			set { SetValue(TitleBrushProperty, value); }
			
			get { return (Brush)GetValue(TitleBrushProperty); }
		}
        #endregion Properties

        //-----------------------------------------------------------------------
        // Template management
        //-----------------------------------------------------------------------
        #region Control Management
        private FrameworkElement _topTail;
        private FrameworkElement _bottomTail;
        /// <summary>
        /// Point (0,0) in the target's coordinates is the target's top-left corner; OnOpened
        /// translates it into the tooltip's coordinate space.
        /// </summary>
        private static readonly Point __origin = new Point(0, 0);

        /// <summary>
        /// Find our the template parts.
        /// </summary>
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();

            _topTail = this.Template.FindName("PART_Top_Tail", this) as FrameworkElement;
            _bottomTail = this.Template.FindName("PART_Bottom_Tail", this) as FrameworkElement;
        }

        protected override void OnOpened(RoutedEventArgs e) {
            base.OnOpened(e);

            if (_topTail != null && _bottomTail != null && PlacementTarget != null) {
                // Get position of placement target
                Point placementTargetPosition = PlacementTarget.TranslatePoint(__origin, this);

                // If the target is below us...
                if (placementTargetPosition.Y >= 0) {
                    // A non-negative translated Y means the target's corner is at or below the
                    // tooltip's top edge, so the tail is drawn on the bottom.
                    _topTail.Visibility = Visibility.Hidden;
                    _bottomTail.Visibility = Visibility.Visible;

                    // Keeps the tail inside the width less HorizontalOffset. For example, width
                    // 200, offset 10, tail 20: a target at X 185 gives 205 > 190, so xPos is 170;
                    // a target at X 50 stays 50; a target at X -30 is clamped to 0 on the next
                    // line.
                    double xPos = ((placementTargetPosition.X + _bottomTail.ActualWidth) > (this.ActualWidth - HorizontalOffset))
                                        ? (this.ActualWidth - HorizontalOffset - _bottomTail.ActualWidth)
                                        : placementTargetPosition.X;
                    if (xPos < 0) { xPos = 0; }

                    // A render transform moves the tail without changing layout, so the tooltip's
                    // size is unaffected.
                    _bottomTail.RenderTransform = new TranslateTransform(xPos, 0);
                } else {
                    _bottomTail.Visibility = Visibility.Hidden;
                    _topTail.Visibility = Visibility.Visible;

                    // Same clamp as the bottom tail, using the top tail's width.
                    double xPos = ((placementTargetPosition.X + _topTail.ActualWidth) > (this.ActualWidth - HorizontalOffset))
                                        ? (this.ActualWidth - HorizontalOffset - _topTail.ActualWidth)
                                        : placementTargetPosition.X;
                    if (xPos < 0) { xPos = 0; }

                    _topTail.RenderTransform = new TranslateTransform(xPos, 0);
                }
            }
        }
        #endregion Control Management
    }
}
