/*
 * Shows a masked password box while the mouse is held down on an icon, swapping it for a label
 * with the plain text. Releasing the button or leaving the icon restores the masked box.
 */
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace EmulationBase
{
    /// <summary>
    /// Interaction logic for UserControlPassword.xaml
    /// </summary>
    public partial class UserControlPassword : UserControl
    {
        /// <summary>
        /// Reads and writes the masked box directly, so it never goes through the label.
        /// </summary>
        public string Value { get { return pwInput.Password; } set { pwInput.Password = value; } }

        public UserControlPassword() 
        {
            InitializeComponent();
            pwInput.Visibility = Visibility.Visible;
            pwShow.Visibility = Visibility.Hidden;
        }

        private void iVisible_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The text is copied at press time, so the label shows a snapshot taken when the
            // button went down.
            pwShow.Content = pwInput.Password;
            pwInput.Visibility = Visibility.Hidden;
            pwShow.Visibility = Visibility.Visible;
        }

        private void iVisible_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            pwInput.Visibility = Visibility.Visible;
            pwShow.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Reuses the button-up handler, which ignores its arguments, so passing nulls is harmless.
        /// </summary>
        private void iVisible_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e) { iVisible_MouseLeftButtonUp(null, null); }
    }
}
