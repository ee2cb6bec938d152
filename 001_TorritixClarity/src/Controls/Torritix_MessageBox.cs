using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace Torritix.Clarity.Controls
{
    /// <summary>
    /// Interaction logic for Torritix_MessageBox.xaml
    /// </summary>
    public partial class Torritix_MessageBox
    {
        #region Ctors
        static Torritix_MessageBox()
        {
            DefaultTitle = string.Empty;
        }

        /// <summary>
        /// Standard constructor
        /// </summary>
        public Torritix_MessageBox()
        {
            InitializeComponent();
            Title = DefaultTitle;
            if (DefaultIcon != null)
            {
                Icon = DefaultIcon;
            }
            SetupButtons();
        }

        /// <summary>
        /// Help set up the buttons, and creates the text strings for us, but allows us to define your own custom text.
        /// </summary>
        private void SetupButtons()
        {
            var tempStr = string.Empty;
            if (string.IsNullOrEmpty(OkText))
            {
                tempStr = Application.Current.TryFindResource("localOK") as string;
                if (!string.IsNullOrEmpty(tempStr))
                {
                    OkButtonText = tempStr;
                }
                else
                {
                    OkButtonText = "OK";
                }
            }
            else
            {
                OkButtonText = OkText;
            }
            OkButton.Click += new RoutedEventHandler(Ok_Click);

            if (string.IsNullOrEmpty(CancelText))
            {
                tempStr = Application.Current.TryFindResource("localCancel") as string;
                if (!string.IsNullOrEmpty(tempStr))
                {
                    CancelButtonText = tempStr;
                }
                else
                {
                    CancelButtonText = "CANCEL";
                }
            }
            else
            {
                CancelButtonText = CancelText;
            }
            CancelButton.Click += new RoutedEventHandler(Cancel_Click);

            if (string.IsNullOrEmpty(YesText))
            {
                tempStr = Application.Current.TryFindResource("localYes") as string;
                if (!string.IsNullOrEmpty(tempStr))
                {
                    YesButtonText = tempStr;
                }
                else
                {
                    YesButtonText = "YES";
                }
            }
            else
            {
                YesButtonText = YesText;
            }
            YesButton.Click += new RoutedEventHandler(Yes_Click);

            if (string.IsNullOrEmpty(NoText))
            {
                tempStr = Application.Current.TryFindResource("localNo") as string;
                if (!string.IsNullOrEmpty(tempStr))
                {
                    NoButtonText = tempStr;
                }
                else
                {
                    NoButtonText = "NO";
                }
            }
            else
            {
                NoButtonText = NoText;
            }
            NoButton.Click += new RoutedEventHandler(No_Click);
        }

        #endregion  Ctors

        #region Privates

        #region Fields

        private MessageBoxResult _result;

        public MessageBoxResult MessageBoxResult
        {
            get { return _result; }
            private set
            {
                if (MessageBoxResult.None == _result)
                {
                    _result = value;
                    if (MessageBoxResult.Cancel == _result || MessageBoxResult.No == _result)
                    {
                        DialogResult = false;
                    }
                    else
                    {
                        DialogResult = true;
                    }
                }
            }
        }

        #endregion Fields
        #endregion Privates

        #region Publics

        #region Properties

        // Dependency property for default result
        public static readonly DependencyProperty DefaultResultProperty =
            DependencyProperty.Register("DefaultResult", typeof(MessageBoxResult), typeof(Torritix_MessageBox),
                                        new FrameworkPropertyMetadata(MessageBoxResult.None));

        public MessageBoxResult DefaultResult
        {
            get { return (MessageBoxResult) GetValue(DefaultResultProperty); }
            set
            {
                SetValue(DefaultResultProperty, value);
                switch (value)
                {
                    case MessageBoxResult.Cancel:
                        OkButton.IsDefault = false;
                        NoButton.IsDefault = false;
                        YesButton.IsDefault = false;
                        CancelButton.IsDefault = true;
                        break;
                    case MessageBoxResult.No:
                        OkButton.IsDefault = false;
                        YesButton.IsDefault = false;
                        CancelButton.IsDefault = false;
                        NoButton.IsDefault = true;
                        break;
                    case MessageBoxResult.OK:
                        NoButton.IsDefault = false;
                        YesButton.IsDefault = false;
                        CancelButton.IsDefault = false;
                        OkButton.IsDefault = true;
                        break;
                    case MessageBoxResult.Yes:
                        OkButton.IsDefault = false;
                        NoButton.IsDefault = false;
                        CancelButton.IsDefault = false;
                        YesButton.IsDefault = true;
                        break;
                }
            }
        }

        // Dependency property for MessageBox heading
        public static readonly DependencyProperty HeadingProperty =
            DependencyProperty.Register("Heading", typeof(string), typeof(Torritix_MessageBox),
                                        new FrameworkPropertyMetadata(string.Empty,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));

        public string Heading
        {
            get { return (string) GetValue(HeadingProperty); }
            set { SetValue(HeadingProperty, value); }
        }

        // Dependency property for MessageBox text
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(Torritix_MessageBox),
                                        new FrameworkPropertyMetadata(string.Empty,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));

        public string Message
        {
            get { return (string) GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        // Dependency property for MessageBox button
        public static readonly DependencyProperty MessageBoxButtonProperty =
            DependencyProperty.Register("MessageBoxButton", typeof(MessageBoxButton), typeof(Torritix_MessageBox),
                                        new FrameworkPropertyMetadata(MessageBoxButton.OK));

        public MessageBoxButton MessageBoxButton
        {
            get { return (MessageBoxButton) GetValue(MessageBoxButtonProperty); }
            set
            {
                SetValue(MessageBoxButtonProperty, value);
                switch (value)
                {
                    case MessageBoxButton.OK:
                        OkButton.Visibility = Visibility.Visible;
                        OkButton.IsDefault = true;
                        OkButton.IsCancel = true;
                        break;
                    case MessageBoxButton.OKCancel:
                        OkButton.Visibility = Visibility.Visible;
                        CancelButton.Visibility = Visibility.Visible;
                        CancelButton.IsDefault = true;
                        CancelButton.IsCancel = true;
                        break;
                    case MessageBoxButton.YesNo:
                        YesButton.Visibility = Visibility.Visible;
                        NoButton.Visibility = Visibility.Visible;
                        NoButton.IsDefault = true;
                        NoButton.IsCancel = true;
                        break;
                    case MessageBoxButton.YesNoCancel:
                        YesButton.Visibility = Visibility.Visible;
                        NoButton.Visibility = Visibility.Visible;
                        CancelButton.Visibility = Visibility.Visible;
                        CancelButton.IsDefault = true;
                        CancelButton.IsCancel = true;
                        break;
                    default:
                        header.HasClose = true;
                        break;
                }
            }
        }

        // Dependency property for MessageBox image
        public static readonly DependencyProperty MessageBoxImageProperty =
            DependencyProperty.Register("MessageBoxImage", typeof(MessageBoxImage), typeof(Torritix_MessageBox),
                                        new FrameworkPropertyMetadata(MessageBoxImage.None,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));

        public MessageBoxImage MessageBoxImage
        {
            get { return (MessageBoxImage)GetValue(MessageBoxImageProperty); }
            set { SetValue(MessageBoxImageProperty, value); }
        }

        /// <summary>
        /// Optional property to override "OK" text in the MessageBox buttons
        /// </summary>
        public static readonly DependencyProperty OkButtonTextProperty =
            DependencyProperty.Register("OkButtonText", typeof(string), typeof(Torritix_MessageBox),
                                        new FrameworkPropertyMetadata("OK",
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));

        public string OkButtonText
        {
            get { return (string)GetValue(OkButtonTextProperty); }
            set { SetValue(OkButtonTextProperty, value); }
        }

        /// <summary>
        /// Optional property to override "CANCEL" text in the MessageBox buttons
        /// </summary>
        public static readonly DependencyProperty CancelButtonTextProperty =
            DependencyProperty.Register("CancelButtonText", typeof(string), typeof(Torritix_MessageBox),
                                        new FrameworkPropertyMetadata("Cancel",
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));

        public string CancelButtonText
        {
            get { return (string)GetValue(CancelButtonTextProperty); }
            set { SetValue(CancelButtonTextProperty, value); }
        }

        /// <summary>
        /// Optional property to override "YES" text in the MessageBox buttons
        /// </summary>
        public static readonly DependencyProperty YesButtonTextProperty =
            DependencyProperty.Register("YesButtonText", typeof(string), typeof(Torritix_MessageBox),
                                        new FrameworkPropertyMetadata("Yes",
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));

        public string YesButtonText
        {
            get { return (string)GetValue(YesButtonTextProperty); }
            set { SetValue(YesButtonTextProperty, value); }
        }

        /// <summary>
        /// Optional property to override "NO" text in the MessageBox buttons
        /// </summary>
        public static readonly DependencyProperty NoButtonTextProperty =
            DependencyProperty.Register("NoButtonText", typeof(string), typeof(Torritix_MessageBox),
                                        new FrameworkPropertyMetadata("No",
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));

        public string NoButtonText
        {
            get { return (string)GetValue(NoButtonTextProperty); }
            set { SetValue(NoButtonTextProperty, value); }
        }

        #endregion Properties

        #region Methods

        public static Size DefaultSize = new Size(400, 200);

        public static string DefaultTitle { get; set; }

        public static ImageSource DefaultIcon { get; set; }

        public static string OkText { get; set; }

        public static string CancelText { get; set; }

        public static string YesText { get; set; }

        public static string NoText { get; set; }

        /// <summary>
        /// Call to show a TORRITIX version of the WPF MessageBox
        /// WARNING: THIS WILL FORCE YOUR USER TO HAVE TO RESPOND TO THIS MESSAGEBOX FIRST, 
        /// APPLICATION_MODAL to choose on the content to be presented
        /// </summary>
        /// <param name="heading"></param>
        /// <param name="text"></param>
        /// <param name="button"></param>
        /// <param name="icon"></param>
        /// <param name="defaultResult"></param>
        /// <param name="topmost"></param>
        /// <returns></returns>
        public static MessageBoxResult Show(string heading, string text, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult = MessageBoxResult.None, bool topmost = false)
        {
            return Show(string.Empty, heading, text, button, icon, defaultResult, topmost, DefaultSize);
        }

        /// <summary>
        /// This version is required to be established from a previously rendered Torritix_ window type (Must be derived from Torritix_Window)
        /// WARNING: THIS WILL FORCE YOUR USER TO HAVE TO RESPOND TO THIS MESSAGEBOX FIRST, 
        /// DOCKED_APPLICATION_MODAL to choose on the content to be presented.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="heading"></param>
        /// <param name="text"></param>
        /// <param name="button"></param>
        /// <param name="icon"></param>
        /// <param name="defaultResult"></param>
        /// <param name="topmost"></param>
        /// <returns></returns>
        public static MessageBoxResult Show(Torritix_Window owner, string heading, string text, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult = MessageBoxResult.None, bool topmost = false)
        {
            return Show(owner, heading, text, button, icon, defaultResult, topmost, DefaultSize);
        }

        /// <summary>
        /// This version is preferred for a group of related popup windows to be "linked" and the the parent may be moved to keep
        /// the windows.
        /// WARNING: THIS WILL FORCE YOUR USER TO HAVE TO RESPOND TO THIS MESSAGEBOX FIRST, 
        /// APPLICATION_MODAL to choose on the content to be presented.
        /// </summary>
        /// <param name="windowStackId">unique ID for the window "heirarchy" as defined in WindowController class</param>
        /// <param name="heading">title</param>
        /// <param name="text">message/prompt to user</param>
        /// <param name="button"></param>
        /// <param name="icon"></param>
        /// <param name="defaultResult"></param>
        /// <param name="topmost"></param>
        /// <param name="size">size of the containing window</param>
        /// <returns></returns>
        public static MessageBoxResult Show(string windowStackId, string heading, string text, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, bool topmost, Size size)
        {
            var mb = new Torritix_MessageBox();
            if (!string.IsNullOrEmpty(mb.Title))
            {
                mb.Title += " - " + heading;
            }
            else
            {
                mb.Title = heading;
            }

            mb.Message = text;
            mb.Heading = heading;
            mb.MessageBoxButton = button;
            mb.MessageBoxImage = icon;
            mb.DefaultResult = defaultResult;
            mb.MinWidth = size.Width;
            mb.MaxWidth = size.Width;
            mb.Width = size.Width;
            mb.MinHeight = size.Height;
            mb.MaxHeight = size.Height;
            mb.Height = size.Height;
            mb.Topmost = topmost;
            mb.ShowDialog(windowStackId);
            return mb.MessageBoxResult;
        }

        /// <summary>
        /// This version is preferred for a group of related popup windows to be "linked" and the the parent may be moved to keep
        /// the windows
        /// WARNING: THIS WILL FORCE YOUR USER TO HAVE TO RESPOND TO THIS MESSAGEBOX FIRST, 
        /// DOCKED_APPLICATION_MODAL to choose on the content to be presented.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="heading"></param>
        /// <param name="text"></param>
        /// <param name="button"></param>
        /// <param name="icon"></param>
        /// <param name="defaultResult"></param>
        /// <param name="topmost"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public static MessageBoxResult Show(Torritix_Window owner, string heading, string text, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, bool topmost, Size size)
        {
            var mb = new Torritix_MessageBox();
            if (!string.IsNullOrEmpty(mb.Title))
            {
                mb.Title += " - " + heading;
            }
            else
            {
                mb.Title = heading;
            }

            mb.Message = text;
            mb.Heading = heading;
            mb.MessageBoxButton = button;
            mb.MessageBoxImage = icon;
            mb.DefaultResult = defaultResult;
            mb.MinWidth = size.Width;
            mb.MaxWidth = size.Width;
            mb.Width = size.Width;
            mb.MinHeight = size.Height;
            mb.MaxHeight = size.Height;
            mb.Height = size.Height;
            mb.Topmost = topmost;
            mb.ShowDialog(owner);
            return mb.MessageBoxResult;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = MessageBoxResult.Cancel;
            e.Handled = true;
        }

        private void No_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = MessageBoxResult.No;
            e.Handled = true;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = MessageBoxResult.OK;
            e.Handled = true;
        }

        private void Yes_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = MessageBoxResult.Yes;
            e.Handled = true;
        }

        #endregion Methods

        #endregion Publics
    }
}
