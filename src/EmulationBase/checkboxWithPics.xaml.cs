/*
 * Shows a picture in place of a check box: Mode picks one of six picture pairs and Checked picks
 * the unchecked or checked picture of that pair. The twelve bitmaps are static, so all instances
 * share them, and they are created on the first Loaded event of any instance. The picture is set
 * in two places, the Checked setter and the Loaded handler. A click toggles Checked through the
 * setter, which then raises PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace EmulationBase
{
    /// <summary>
    /// Each value selects one pair of pictures; Alarm is the default Mode because it is the enum's
    /// zero value.
    /// </summary>
    public enum CheckboxWithPicsMode
    {
        Alarm,
        Breaker,
        Breaker_horizontal,
        Automode,
        LDSS,
        Connection
    };

    /// <summary>
    /// Interaction logic for checkboxWithPics.xaml
    /// </summary>
    public partial class checkboxWithPics : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every instance and null until the first Loaded of any instance runs.
        /// </summary>
        private static BitmapImage alarmEmptyImage;
        private static BitmapImage alarmCheckedImage;
        private static BitmapImage breakerEmptyImage;
        private static BitmapImage breakerClosedImage;
        private static BitmapImage breakerHorizontalEmptyImage;
        private static BitmapImage breakerHorizontalClosedImage;
        private static BitmapImage automodeImage;
        private static BitmapImage automodeActiveImage;
        private static BitmapImage ldssImage;
        private static BitmapImage ldssActiveImage;
        private static BitmapImage connectionDownImage;
        private static BitmapImage connectionUpImage;
        /// <summary>
        /// Both are registered without metadata, so they have no change callback and default to
        /// Alarm and false.
        /// </summary>
        public static readonly DependencyProperty Mode_Property = DependencyProperty.Register("Mode", typeof(CheckboxWithPicsMode), typeof(checkboxWithPics));
        public static readonly DependencyProperty Checked_Property = DependencyProperty.Register("Checked", typeof(bool), typeof(checkboxWithPics));

        public CheckboxWithPicsMode Mode
        {
            get { return (CheckboxWithPicsMode)GetValue(Mode_Property); }
            set { SetValue(Mode_Property, value); }
        }
        
        /// <summary>
        /// WPF bindings, styles and XAML attributes write Checked_Property through SetValue without
        /// running this setter, so for those writes the picture is chosen at the next Loaded.
        /// </summary>
        public bool Checked
        {
            get { return (bool)GetValue(Checked_Property); }
            set
            {
                // The picture changes before the stored value. If this runs before any Loaded, the
                // static bitmaps are still null and Source becomes null. Changing Mode alone never
                // reaches here, so the picture keeps the old mode until Checked is set or Loaded
                // runs.
                switch (Mode)
                {
                    case (CheckboxWithPicsMode.Alarm):
                        theImage.Source = value ? alarmCheckedImage : alarmEmptyImage;
                        break;
                    case (CheckboxWithPicsMode.Breaker):
                        theImage.Source = value ? breakerClosedImage : breakerEmptyImage;
                        break;
                    case (CheckboxWithPicsMode.Breaker_horizontal):
                        theImage.Source = value ? breakerHorizontalClosedImage : breakerHorizontalEmptyImage;
                        break;
                    case (CheckboxWithPicsMode.Automode):
                        theImage.Source = value ? automodeActiveImage : automodeImage;
                        break;
                    case (CheckboxWithPicsMode.LDSS):
                        theImage.Source = value ? ldssActiveImage : ldssImage;
                        break;
                    case (CheckboxWithPicsMode.Connection):
                        theImage.Source = value ? connectionUpImage : connectionDownImage;
                        break;
                }
                //update the value!
                SetValue(Checked_Property, value);
                // Raised on every set, even when the value is unchanged.
                raisePropertyChanged("Checked");
            }
        }

        /// <summary>
        /// When the user clicks on image, toggle checked value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Goes through the Checked setter so the picture flips and PropertyChanged fires;
            // MouseDown fires for any mouse button.
            Checked = !Checked;
        }

        public checkboxWithPics()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This runs on each Loaded event, which can happen more than once for the same control.
        /// The image is then set to the picture of the current mode and Checked state.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //Define images (first time only)
            if (alarmCheckedImage == null)
            {
                // A null alarmCheckedImage is enough to gate the whole block because all twelve
                // bitmaps are assigned together here; each comes from a relative path under an
                // images folder.
                alarmEmptyImage = new BitmapImage(new Uri(@"images\alarm_button_empty.png", UriKind.Relative));
                alarmCheckedImage = new BitmapImage(new Uri(@"images\alarm_button_checked.png", UriKind.Relative));

                breakerEmptyImage = new BitmapImage(new Uri(@"images\breaker_button_empty.png", UriKind.Relative));
                breakerClosedImage = new BitmapImage(new Uri(@"images\breaker_button_closed.png", UriKind.Relative));

                breakerHorizontalEmptyImage = new BitmapImage(new Uri(@"images\breaker_button_empty_horizontal.png", UriKind.Relative));
                breakerHorizontalClosedImage = new BitmapImage(new Uri(@"images\breaker_button_closed_horizontal.png", UriKind.Relative));

                automodeImage = new BitmapImage(new Uri(@"images\Automode_button.png", UriKind.Relative));
                automodeActiveImage = new BitmapImage(new Uri(@"images\Automode_button_active.png", UriKind.Relative));

                ldssImage = new BitmapImage(new Uri(@"images\LDSS_button.png", UriKind.Relative));
                ldssActiveImage = new BitmapImage(new Uri(@"images\LDSS_button_active.png", UriKind.Relative));

                connectionDownImage = new BitmapImage(new Uri(@"images\network_red_button.png", UriKind.Relative));
                connectionUpImage = new BitmapImage(new Uri(@"images\network_green_button.png", UriKind.Relative));
            }

            //Set the correct image
            switch (Mode)
            {
                // This is the same mapping as in the Checked setter. Keep both switches in step
                // when adding a mode, since a mode missing from either one leaves the previous
                // picture in place.
                case (CheckboxWithPicsMode.Alarm):
                    theImage.Source = Checked ? alarmCheckedImage : alarmEmptyImage;
                    break;
                case (CheckboxWithPicsMode.Breaker):
                    theImage.Source = Checked ? breakerClosedImage : breakerEmptyImage;
                    break;
                case (CheckboxWithPicsMode.Breaker_horizontal):
                    theImage.Source = Checked ? breakerHorizontalClosedImage : breakerHorizontalEmptyImage;
                    break;
                case (CheckboxWithPicsMode.Automode):
                    theImage.Source = Checked ? automodeActiveImage : automodeImage;
                    break;
                case (CheckboxWithPicsMode.LDSS):
                    theImage.Source = Checked ? ldssActiveImage : ldssImage;
                    break;
                case (CheckboxWithPicsMode.Connection):
                    theImage.Source = Checked ? connectionUpImage : connectionDownImage;
                    break;
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given property.
        /// </summary>
        /// <param name="propertyName"></param>
        private void raisePropertyChanged(string propertyName)
        {
            // Null when nothing has subscribed; the check avoids a NullReferenceException.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
