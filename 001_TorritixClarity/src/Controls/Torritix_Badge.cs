/*
 * A content control that adds a short text badge, with its own brushes and font size, to whatever
 * content it wraps. These properties only hold values for a template to draw.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Torritix.Clarity.Controls
{
    public class Torritix_Badge : ContentControl
    {
        /// <summary>
        /// Defaults to an empty string. A change triggers a new measure because the badge's size
        /// depends on its text.
        /// </summary>
        public static readonly DependencyProperty BadgeTextProperty =
            DependencyProperty.Register("BadgeText", typeof(string), typeof(Torritix_Badge),
                new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Both brushes default to null, so unless a style or local value sets them the badge has
        /// no foreground or background of its own. Changing them only redraws.
        /// </summary>
        public static readonly DependencyProperty BadgeForegroundProperty =
            DependencyProperty.Register("BadgeForeground", typeof(Brush), typeof(Torritix_Badge),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty BadgeBackgroundProperty =
            DependencyProperty.Register("BadgeBackground", typeof(Brush), typeof(Torritix_Badge),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Defaults to 14.0 device-independent units. Like the text, it affects measure, since
        /// larger type takes more room.
        /// </summary>
        public static readonly DependencyProperty BadgeFontSizeProperty =
            DependencyProperty.Register("BadgeFontSize", typeof(double), typeof(Torritix_Badge),
                new FrameworkPropertyMetadata(14.0, FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));

        public string BadgeText
        {
            get { return (string)GetValue(BadgeTextProperty); }
            set { SetValue(BadgeTextProperty, value); }
        }

        public Brush BadgeForeground
        {
            get { return (Brush)GetValue(BadgeForegroundProperty); }
            set { SetValue(BadgeForegroundProperty, value); }
        }

        public Brush BadgeBackground
        {
            get { return (Brush)GetValue(BadgeBackgroundProperty); }
            set { SetValue(BadgeBackgroundProperty, value); }
        }
        /// <summary>
        /// FontSizeConverter lets markup give sizes with units, such as 12pt, which it converts to
        /// device-independent pixels.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(FontSizeConverter))]
        public double BadgeFontSize
        {
            get { return (double)GetValue(BadgeFontSizeProperty); }
            set { SetValue(BadgeFontSizeProperty, value); }
        }
    }
}
