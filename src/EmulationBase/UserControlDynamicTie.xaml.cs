/*
 * User control whose code adds only a name string, kept in a plain field behind a get/set
 * property.
 */
using System.Windows;
using System.Windows.Controls;

namespace EmulationBase
{
    /// <summary>
    /// Interaction logic for UserControlDynamicTie.xaml
    /// </summary>
    public partial class UserControlDynamicTie : UserControl
    {
        /// <summary>
        /// This stays null until the name property is assigned, because the constructor never sets
        /// it.
        /// </summary>
        string _name;

        public UserControlDynamicTie()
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
