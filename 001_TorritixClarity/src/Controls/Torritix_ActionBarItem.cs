/*
 * A button carrying a Geometry glyph, the glyph's position and a button type, which also works out
 * whether it is being shown as an overflow entry. It re-checks this whenever its visual parent
 * changes. If its logical parent is an action bar, it asks whether it sits in that bar's
 * OverflowItems; otherwise it checks whether its templated parent's templated parent is a
 * Torritix_SplitButtonItemContainer.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Torritix.Clarity.Controls
{
    public class Torritix_ActionBarItem : ButtonBase
    {
        #region Fields

        public static readonly DependencyProperty GlyphProperty =
            DependencyProperty.Register("Glyph", typeof(Geometry), typeof(Torritix_ActionBarItem),
                new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty GlyphPositionProperty =
            DependencyProperty.Register("GlyphPosition", typeof(GlyphPositionType),
                typeof(Torritix_ActionBarItem), new FrameworkPropertyMetadata(GlyphPositionType.Front));

        public static readonly DependencyProperty ButtonTypeProperty =
            DependencyProperty.Register("ButtonType", typeof(TorritixButtonType),
                typeof(Torritix_ActionBarItem), new FrameworkPropertyMetadata(TorritixButtonType.SecondaryAction));

        /// <summary>
        /// Settable only by EvalIsOverflowAction and false by default. It keeps its previous value
        /// when neither parent check applies.
        /// </summary>
        public static readonly DependencyProperty IsOverflowActionProperty =
            DependencyProperty.Register("IsOverflowAction", typeof(bool),
                typeof(Torritix_ActionBarItem), new FrameworkPropertyMetadata(false));

        #endregion

        #region Support Methods

        /// <summary>
        /// Parent is the logical parent, so the first branch covers items declared directly inside
        /// the action bar. Contains checks the bar's current OverflowItems, so the result reflects
        /// the most recent split.
        /// </summary>
        private void EvalIsOverflowAction()
        {
            if (Parent is Torritix_ActionBar actionBar)
            {
                IsOverflowAction = actionBar.OverflowItems.Contains(this);
            }
            else
            {
                // Hopefully it's been applied to a template
                var parent = TemplatedParent as FrameworkElement;
                if (parent != null)
                {
                    IsOverflowAction = parent.TemplatedParent is Torritix_SplitButtonItemContainer;
                }
            }
        }
        #endregion

        #region Property Wrappers

        public Geometry Glyph
        {
            get { return (Geometry)GetValue(GlyphProperty); }
            set { SetValue(GlyphProperty, value); }
        }

        public GlyphPositionType GlyphPosition
        {
            get { return (GlyphPositionType)GetValue(GlyphPositionProperty); }
            set { SetValue(GlyphPositionProperty, value); }
        }

        public TorritixButtonType ButtonType
        {
            get { return (TorritixButtonType)GetValue(ButtonTypeProperty); }
            set { SetValue(ButtonTypeProperty, value); }
        }

        public bool IsOverflowAction
        {
            get { return (bool)GetValue(IsOverflowActionProperty); }
            private set { SetValue(IsOverflowActionProperty, value); }
        }

        #endregion

        /// <summary>
        /// This is the only place the flag is re-evaluated. A split that does not reparent the item
        /// leaves IsOverflowAction as it was.
        /// </summary>
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            EvalIsOverflowAction();
        }
    }
}
