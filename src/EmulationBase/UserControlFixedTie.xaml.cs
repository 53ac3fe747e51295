/*
 * User control whose code adds only a name string, stored in a backing field next to the XAML
 * layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace EmulationBase
{
    /// <summary>
    /// Interaction logic for UserControlFixedTie.xaml
    /// </summary>
    public partial class UserControlFixedTie : UserControl
    {
        /// <summary>
        /// This stays null until it is assigned, because the constructor only loads the XAML.
        /// </summary>
        string _name;
        public UserControlFixedTie()
        {
            InitializeComponent();
        }

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        
    }
}
