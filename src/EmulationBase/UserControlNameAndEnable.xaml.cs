/*
 * A reusable control that turns clicks on its "Active" element into two separate callbacks. The
 * owner binds the check and uncheck handlers as dependency properties.
 */
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace EmulationBase
{
    /// <summary>
    /// Interaction logic for UserControlNameAndEnable.xaml
    /// </summary>
    public partial class UserControlNameAndEnable : UserControl
    {
        /// <summary>
        /// Registered as dependency properties so the owner can set or bind the handlers in XAML.
        /// </summary>
        public static readonly DependencyProperty Clicked_toCheck_Property = DependencyProperty.Register("Clicked_toCheck", typeof(RoutedEventHandler), typeof(UserControlNameAndEnable));
        public static readonly DependencyProperty Clicked_toUncheck_Property = DependencyProperty.Register("Clicked_toUncheck", typeof(RoutedEventHandler), typeof(UserControlNameAndEnable));

        public UserControlNameAndEnable() { InitializeComponent(); }

        public RoutedEventHandler Clicked_toCheck { get { return (RoutedEventHandler)GetValue(Clicked_toCheck_Property); } set { SetValue(Clicked_toCheck_Property, value); } }
        public RoutedEventHandler Clicked_toUncheck { get { return (RoutedEventHandler)GetValue(Clicked_toUncheck_Property); } set { SetValue(Clicked_toUncheck_Property, value); } }

        /// <summary>
        /// An indeterminate (null) IsChecked calls neither handler. An unset handler is skipped,
        /// and handlers always get this control as sender with null event args.
        /// </summary>
        void CheckBox_Clicked(object sender, RoutedEventArgs e)
        {
            if(Active.IsChecked == true) { if(Clicked_toCheck != null) { Clicked_toCheck(this, null); } }
            else if(Active.IsChecked == false) { if(Clicked_toUncheck != null) { Clicked_toUncheck(this, null); } }
        }
    }
}
