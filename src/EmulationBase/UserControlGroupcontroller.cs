/*
 * A WPF control for one group controller: its name and segment number pass straight through to a
 * label and a numeric up-down, and its top row is tinted to show whether it is the group master.
 * Each of two button handlers flips a collapse flag, then applies it to the IOP or MOP region of
 * every node whose typename is "SdGc3000T". So one click folds or unfolds that region on all such
 * controls at once.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace EmulationBase
{
    /// <summary>
    /// Interaction logic for UserControlGroupcontroller.xaml
    /// </summary>
    public partial class UserControlGroupcontroller : UserControl
    {
        /// <summary>
        /// Static, so every instance shares these two brushes.
        /// </summary>
        static Brush GroupMasterColor = new SolidColorBrush(Colors.LightGreen);
        static Brush UnMastered = new SolidColorBrush(Colors.LightGray);

        /// <summary>
        /// Both flags start true. A click changes only the clicked control's flag, and its new
        /// value is applied to all matching controls.
        /// </summary>
        private bool IOP_Expanded;
        private bool MOP_Expanded;

        public UserControlGroupcontroller()
        {
            IOP_Expanded = true;
            MOP_Expanded = true;
            InitializeComponent();
        }

        public string name
        {
            get
            {
                // Throws NullReferenceException if the label's Content is null.
                return (this.labelName.Content.ToString());
            }
            set
            {
                this.labelName.Content = value;
            }

        }
        public int Segmentnumber
        {
            get
            {
                return numericUpDownSegmentnumber.NumValue;
            }
            set
            {
                this.numericUpDownSegmentnumber.NumValue = value;
            }

        }
        public void ColorAsGroupMaster(bool isMaster)
        {
            if (isMaster)
            {
                this.TopRowInControl.Background = GroupMasterColor;
            }
            else
            {
                this.TopRowInControl.Background = UnMastered;
            }
        }

        private void IOP_Button_MouseDown(object sender, MouseButtonEventArgs e)
        {
            IOP_Expanded = !IOP_Expanded;
            // Casts assume every node of type "SdGc3000T" hosts this control; any other
            // control there throws InvalidCastException.
            foreach (Node n in Nodes.theNodes.Where(n => n.typename == "SdGc3000T"))
            {
                ((UserControlGroupcontroller)n.theControl).IOP_Region.Height = IOP_Expanded ? double.NaN : IOP_Button.Height;
            }
        }
        private void MOP_Button_MouseDown(object sender, MouseButtonEventArgs e)
        {
            MOP_Expanded = !MOP_Expanded;
            // Double.NaN restores automatic height; otherwise the region shrinks to the button's
            // height, leaving only the button visible.
            foreach (Node n in Nodes.theNodes.Where(n => n.typename == "SdGc3000T"))
            {
                ((UserControlGroupcontroller)n.theControl).MOP_Region.Height = MOP_Expanded ? double.NaN : MOP_Button.Height;
            }
        }
    }
}
