/*
 * Code-behind for a WPF control with a name and two node IDs. Each property reads and writes a
 * label or numeric up-down in the XAML directly; nothing is stored or validated here.
 */
using System.Windows;
using System.Windows.Controls;


namespace EmulationBase
{
    /// <summary>
    /// Interaction logic for UserControlLS6Tie.xaml
    /// </summary>
    public partial class UserControlLS6Tie : UserControl
	{

		public UserControlLS6Tie()
		{
            InitializeComponent();

		}
        /// <summary>
        /// Reading throws NullReferenceException if the label's Content is null.
        /// </summary>
        public string name
        {
            get
            {
                return (this.labelName.Content.ToString());
            }
            set
            {
                this.labelName.Content = value;
            }

        }
        /// <summary>
        /// The value is held only by the up-down control.
        /// </summary>
        public int NodeId_A
        {
            get
            {
                return numericUpDownNodeId_A.NumValue;
            }
            set
            {
                this.numericUpDownNodeId_A.NumValue = value;
            }

        }
        public int NodeId_B
        {
            get
            {
                return numericUpDownNodeId_B.NumValue;
            }
            set
            {
                this.numericUpDownNodeId_B.NumValue = value;
            }

        }


	}
}
