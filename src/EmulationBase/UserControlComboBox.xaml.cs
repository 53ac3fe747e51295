using System.Windows.Controls;

namespace EmulationBase
{
    /// <summary>
    /// Interaction logic for UserControlComboBox.xaml: a choice picked by its index.
    /// </summary>
    public partial class UserControlComboBox : UserControl
    {
        public UserControlComboBox()
        {
            InitializeComponent();
            for (int i = 0; i < 8; i++)
            {
                comboBox.Items.Add(i.ToString());
            }
        }

        /// <summary>
        /// A larger index than the list holds adds the missing choices, so every index written
        /// reads back unchanged.
        /// </summary>
        public int SelectedIndex
        {
            get { return comboBox.SelectedIndex; }
            set
            {
                while (comboBox.Items.Count <= value)
                {
                    comboBox.Items.Add(comboBox.Items.Count.ToString());
                }
                comboBox.SelectedIndex = value;
            }
        }
    }
}
