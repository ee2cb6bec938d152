using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace Torritix.Clarity.Controls

{
    /// <summary>
    /// Special version of a radio button to add a bit more "polish" to our user interface
    /// </summary>
    public class Torritix_RadioButton : RadioButton
    {
        static Torritix_RadioButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Torritix_RadioButton), new FrameworkPropertyMetadata(typeof(Torritix_RadioButton)));
        }

        /// <summary>
        /// use to define the type of check used (in either color or design or, if required type of check with the same colors)
        /// </summary>
        public static readonly DependencyProperty RadioButtonTypeProperty =
             DependencyProperty.Register("RadioButtonType", typeof(TorritixRadioButtonType), typeof(Torritix_RadioButton),
                                         new FrameworkPropertyMetadata(TorritixRadioButtonType.Standard,
                                                                       FrameworkPropertyMetadataOptions.AffectsRender,
                                                                       RadioButtonTypeChanged));

        public TorritixRadioButtonType RadioButtonType
        {
            get { return (TorritixRadioButtonType)GetValue(RadioButtonTypeProperty); }
            set { SetValue(RadioButtonTypeProperty, value); }
        }

        private static void RadioButtonTypeChanged(DependencyObject instance, DependencyPropertyChangedEventArgs args)
        {
            var button = instance as Torritix_RadioButton;
            if (button != null)
            {
                switch (button.RadioButtonType)
                {
                    case TorritixRadioButtonType.Standard:
                        button.Style = Application.Current.TryFindResource("StandardRadioButton") as Style;
                        break;
                    default:
                        button.Style = Application.Current.TryFindResource("StandardRadioButton") as Style;
                        break;
                }
            }
        }
    }
}
