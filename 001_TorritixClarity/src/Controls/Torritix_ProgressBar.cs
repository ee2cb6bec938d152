/*
 * Tints a progress bar by severity. The static constructor sends default style lookup to this type
 * so a theme can give it its own template, and changing ProgressBarType then swaps the whole Style
 * for one found by key in application resources. IsAnimated is a plain stored flag with no change
 * callback.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace Torritix.Clarity.Controls

{
    /// <summary>
    /// Special version of a progress bar to add a bit more "polish" to our user interface
    /// </summary>
    public class Torritix_ProgressBar : ProgressBar
    {
        static Torritix_ProgressBar()
        {
            // Without this override the bar keeps ProgressBar's default style key and picks up the
            // base template instead of one keyed to this type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Torritix_ProgressBar), new FrameworkPropertyMetadata(typeof(Torritix_ProgressBar)));
        }
        #region Dependency Properties

        /// <summary>
        /// usage: <TorritixControls:Torritix_ProgressBar Minimum="0" Maximum="100" Value="{Binding MsgWithProgressBarVM.IterationProgress, Mode=OneWay}" Height="25" Margin="0" ProgressBarType="Inactive" IsAnimated="False" />
        /// </summary>
        public static readonly DependencyProperty ProgressBarTypeProperty =
             DependencyProperty.Register("ProgressBarType", typeof(TorritixProgressBarType), typeof(Torritix_ProgressBar),
                                         new FrameworkPropertyMetadata(TorritixProgressBarType.Standard,
                                                                       FrameworkPropertyMetadataOptions.AffectsRender,
                                                                       ProgressBarTypeChanged));

        public TorritixProgressBarType ProgressBarType
        {
            get { return (TorritixProgressBarType)GetValue(ProgressBarTypeProperty); }
            set { SetValue(ProgressBarTypeProperty, value); }
        }

        /// <summary>
        /// The callback runs only when the value changes, so a bar left at the default Standard
        /// never runs it and keeps the style found through its default key, not the
        /// StandardProgressBar resource. It reads the new value from the property, which already
        /// holds args.NewValue when this runs.
        /// </summary>
        private static void ProgressBarTypeChanged(DependencyObject instance, DependencyPropertyChangedEventArgs args)
        {
            var bar = instance as Torritix_ProgressBar;
            if (bar != null)
            {
                switch (bar.ProgressBarType)
                {
                    case TorritixProgressBarType.Standard:
                        // TryFindResource returns null for a missing key, and setting Style to
                        // null drops the explicit style, so the bar falls back to its default
                        // style.
                        bar.Style = Application.Current.TryFindResource("StandardProgressBar") as Style;
                        break;
                    // Ok and Good share one resource and so look the same.
                    case TorritixProgressBarType.Ok:
                    case TorritixProgressBarType.Good:
                        bar.Style = Application.Current.TryFindResource("OkGoodProgressBar") as Style;
                        break;
                    case TorritixProgressBarType.Warning:
                        bar.Style = Application.Current.TryFindResource("WarningProgressBar") as Style;
                        break;
                    case TorritixProgressBarType.Critical:
                        bar.Style = Application.Current.TryFindResource("CriticalProgressBar") as Style;
                        break;
                    case TorritixProgressBarType.Inactive:
                        bar.Style = Application.Current.TryFindResource("InactiveProgressBar") as Style;
                        break;
                    // Catches enum values with no case of their own, such as an integer cast to
                    // the enum, and treats them as Standard.
                    default:
                        bar.Style = Application.Current.TryFindResource("StandardProgressBar") as Style;
                        break;
                }
            }


        }

        /// <summary>
        /// Recommend setting this to true so that you can see progress when it happens.  
        /// If a progress bar, IsAnimated = true, must be set programmatically
        /// </summary>
        public static readonly DependencyProperty IsAnimatedProperty =
             DependencyProperty.Register("IsAnimated", typeof(bool), typeof(Torritix_ProgressBar),
                                         new FrameworkPropertyMetadata(false));

        public bool IsAnimated
        {
            get { return (bool)GetValue(IsAnimatedProperty); }
            set { SetValue(IsAnimatedProperty, value); }
        }


        #endregion  Dependency Properties
    }
}
