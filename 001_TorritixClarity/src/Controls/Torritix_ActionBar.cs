/*
 * Shows up to four of its items as separate buttons and moves the rest into an overflow
 * collection, choosing how many fit from the rendered width. A change to Items drops the cached
 * widths and redoes the split from the item count alone. The next measure pass records cumulative
 * widths of PART_Panel's children, and each size change compares the new width against them. The
 * template binds to Button1 to Button4, ButtonCount, OverflowItems and HasOverflowItems, which
 * only SetupActionBarItems sets.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Torritix.Clarity.Controls
{
    /// <summary>
    /// If the template has no Panel named PART_Panel, no widths are cached and resizing never
    /// changes the split.
    /// </summary>
    [TemplatePart(Name = "PART_Panel", Type = typeof(Panel))]
    public class Torritix_ActionBar : ItemsControl
    {
        #region Fields

        /// <summary>
        /// Number of filled Button slots, from 0 to 4.
        /// </summary>
        public static readonly DependencyProperty ButtonCountProperty =
            DependencyProperty.Register("ButtonCount", typeof(int), typeof(Torritix_ActionBar),
                new FrameworkPropertyMetadata(0));

        /// <summary>
        /// Button1 to Button4 take items in their order; unused slots are set to null and never
        /// left holding an earlier item.
        /// </summary>
        public static readonly DependencyProperty Button1Property =
            DependencyProperty.Register("Button1", typeof(object), typeof(Torritix_ActionBar),
                new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty Button2Property =
            DependencyProperty.Register("Button2", typeof(object), typeof(Torritix_ActionBar),
                new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty Button3Property =
            DependencyProperty.Register("Button3", typeof(object), typeof(Torritix_ActionBar),
                new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty Button4Property =
            DependencyProperty.Register("Button4", typeof(object), typeof(Torritix_ActionBar),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The only output-side property with a public setter; this class never reads it, and
        /// AffectsRender redraws the control when it changes.
        /// </summary>
        public static readonly DependencyProperty OverflowLabelProperty =
            DependencyProperty.Register("OverflowLabel", typeof(object), typeof(Torritix_ActionBar),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// A single instance is created in the constructor and cleared in place, so bindings keep
        /// the same collection and receive its change notifications.
        /// </summary>
        public static readonly DependencyProperty OverflowItemsProperty =
            DependencyProperty.Register("OverflowItems", typeof(ObservableCollection<object>), typeof(Torritix_ActionBar),
                new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty HasOverflowItemsProperty =
            DependencyProperty.Register("HasOverflowItems", typeof(bool), typeof(Torritix_ActionBar),
                new FrameworkPropertyMetadata(false));

        private Panel _panel;
        /// <summary>
        /// _sizes[i] is the width needed to show i + 1 buttons: the last panel child's width plus
        /// the widths of the first i + 1 children. Null means the list must be rebuilt on the next
        /// measure.
        /// </summary>
        private List<double> _sizes;

        #endregion

        #region Constructors

        /// <summary>
        /// OverflowItems must exist before the first collection change, because SetupActionBarItems
        /// clears and fills it.
        /// </summary>
        public Torritix_ActionBar()
        {
            ((INotifyCollectionChanged)Items).CollectionChanged += Torritix_ActionBar_ItemsCollectionChanged;
            OverflowItems = new ObservableCollection<object>();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The cached widths are stale once the children differ. The split assumes every item gets
        /// a button, capped at four; for example, six items call SetupActionBarItems(4), which
        /// still ends with three buttons and three overflow items.
        /// </summary>
        private void Torritix_ActionBar_ItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _sizes = null;
            SetupActionBarItems(Items.Count > 4 ? 4 : Items.Count);
        }
        #endregion
        #region Support Methods

        /// <summary>
        /// Fills the slots from the first items and sends the rest, in order, to OverflowItems. All
        /// four slots are used only when buttonCount equals the item count; otherwise at most three
        /// buttons show, so buttonCount 4 with 5 items gives three buttons and two overflow items.
        /// </summary>
        private void SetupActionBarItems(int buttonCount)
        {
            var count = Items.Count;

            if (count == 0) buttonCount = 0;

            // The list is rebuilt from scratch each time, so no item appears twice.
            OverflowItems.Clear();

            if (buttonCount == count && count > 0)
            {
                switch (buttonCount)
                {
                    case 1:
                        {
                            Button1 = Items[0];
                            Button2 = null;
                            Button3 = null;
                            Button4 = null;
                            ButtonCount = 1;
                        }
                        break;
                    case 2:
                        {
                            Button1 = Items[0];
                            Button2 = Items[1];
                            Button3 = null;
                            Button4 = null;
                            ButtonCount = 2;
                        }
                        break;
                    case 3:
                        {
                            Button1 = Items[0];
                            Button2 = Items[1];
                            Button3 = Items[2];
                            Button4 = null;
                            ButtonCount = 3;
                        }
                        break;
                    case 4:
                        {
                            Button1 = Items[0];
                            Button2 = Items[1];
                            Button3 = Items[2];
                            Button4 = Items[3];
                            ButtonCount = 4;
                        }
                        break;
                }
            }
            else
            {
                switch (buttonCount)
                {
                    case 0:
                        {
                            Button1 = null;
                            Button2 = null;
                            Button3 = null;
                            Button4 = null;
                            ButtonCount = 0;
                            for (int i = 0; i < count; i++)
                            {
                                OverflowItems.Add(Items[i]);
                            }
                        }
                        break;
                    case 1:
                        {
                            Button1 = Items[0];
                            Button2 = null;
                            Button3 = null;
                            Button4 = null;
                            ButtonCount = 1;
                            for (int i = 1; i < count; i++)
                            {
                                OverflowItems.Add(Items[i]);
                            }
                        }
                        break;
                    case 2:
                        {
                            Button1 = Items[0];
                            Button2 = Items[1];
                            Button3 = null;
                            Button4 = null;
                            ButtonCount = 2;
                            for (int i = 2; i < count; i++)
                            {
                                OverflowItems.Add(Items[i]);
                            }
                        }
                        break;
                    // Three or more buttons were asked for without an exact fit, so the fourth
                    // slot stays empty and every item from index 3 onward overflows.
                    default: // Three and above
                        {
                            Button1 = Items[0];
                            Button2 = Items[1];
                            Button3 = Items[2];
                            Button4 = null;
                            ButtonCount = 3;
                            for (int i = 3; i < count; i++)
                            {
                                OverflowItems.Add(Items[i]);
                            }
                        }
                        break;
                }
            }

            HasOverflowItems = OverflowItems.Count > 0;

            // Raises RequerySuggested so command sources re-check CanExecute after items move
            // between the slots and the overflow list.
            CommandManager.InvalidateRequerySuggested();
        }

        #endregion

        #region Property Wrappers

        public int ButtonCount
        {
            get { return (int)GetValue(ButtonCountProperty); }
            private set { SetValue(ButtonCountProperty, value); }
        }

        public object Button1
        {
            get { return GetValue(Button1Property); }
            private set { SetValue(Button1Property, value); }
        }

        public object Button2
        {
            get { return GetValue(Button2Property); }
            private set { SetValue(Button2Property, value); }
        }

        public object Button3
        {
            get { return GetValue(Button3Property); }
            private set { SetValue(Button3Property, value); }
        }

        public object Button4
        {
            get { return GetValue(Button4Property); }
            private set { SetValue(Button4Property, value); }
        }

        public object OverflowLabel
        {
            get { return GetValue(OverflowLabelProperty); }
            set { SetValue(OverflowLabelProperty, value); }
        }

        public ObservableCollection<object> OverflowItems
        {
            get { return (ObservableCollection<object>)GetValue(OverflowItemsProperty); }
            private set { SetValue(OverflowItemsProperty, value); }
        }

        public bool HasOverflowItems
        {
            get { return (bool)GetValue(HasOverflowItemsProperty); }
            private set { SetValue(HasOverflowItemsProperty, value); }
        }

        #endregion

        #region Overrides

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // A template without PART_Panel leaves _panel null, which turns off width-based
            // splitting.
            _panel = Template.FindName("PART_Panel", this) as Panel;
        }
        /// <summary>
        /// Measuring with unlimited width and zero height makes each child report its natural
        /// width, which is then cached. Measuring again with the real constraint keeps normal
        /// layout.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            if ((_panel != null) && (_sizes == null))
            {
                double nextSize;
                base.MeasureOverride(new Size(double.MaxValue, 0));
                _sizes = new List<double>();
                // With child widths 80, 90 and 100 and a last child of 50, _sizes becomes 130,
                // 220, 320; the last child's width is included in every entry.
                nextSize = _panel.Children[_panel.Children.Count - 1].DesiredSize.Width;
                for (int i = 0; i < _panel.Children.Count - 1; i++)
                {
                    _sizes.Add(nextSize = nextSize + _panel.Children[i].DesiredSize.Width);
                }
            }
            return base.MeasureOverride(constraint);
        }

        /// <summary>
        /// Picks the largest entry the new width can hold. With 130, 220, 320, a width of 250 stops
        /// at index 1 and shows two buttons, while any width under 130 shows none and sends every
        /// item to overflow.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            // Nothing happens until a measure pass has filled _sizes.
            if (_sizes != null)
            {
                var set = false;
                for (var i = _sizes.Count - 1; i >= 0; i--)
                {
                    if (sizeInfo.NewSize.Width >= _sizes[i])
                    {
                        SetupActionBarItems(i + 1);
                        set = true;
                        break;
                    }

                }
                if (!set) { SetupActionBarItems(0); }
            }
        }

        #endregion


    }
}
