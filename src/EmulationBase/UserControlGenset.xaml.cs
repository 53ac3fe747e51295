/*
 * Genset display control. Name and node id pass straight through to a label and a numeric up-down,
 * Wish turns an eWish value into short label text, and ColorAsCounting switches that label's
 * background between two brushes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EmulationBase
{
    /// <summary>
    /// Interaction logic for UserControlGenset.xaml
    /// </summary>
    public partial class UserControlGenset : UserControl
    {
        /// <summary>
        /// These brushes are static, so every instance shares the same two brush objects instead of
        /// creating new ones for each control.
        /// </summary>
        private static Brush Slowly = new SolidColorBrush(Colors.LightPink);
        private static Brush FullSpeed = new SolidColorBrush(Colors.White);

        public UserControlGenset()
        {
            InitializeComponent();
        }

        public string name 
        {
            get { return labelName.Content.ToString(); }
            set { labelName.Content = value; }
        }

        public int NodeId
        {
            get { return numericUpDownNodeId.NumValue; }
            set { numericUpDownNodeId.NumValue = value; }
        }

        public void ColorAsCounting(bool Counting)
        {
            if (Counting)
                labelWish.Background = Slowly;
            else
                labelWish.Background = FullSpeed;
        }

        public int Wish
        {
            set
            {
                // The value is matched against eWish members cast to int, so any value other than
                // START or STOP, including DONTCARE, blanks the label.
                switch (value)
                {
                    case (int)eWish.START:
                        labelWish.Content = "go twd";
                        break;

                    case (int)eWish.STOP:
                        labelWish.Content = "go nom";
                        break;

                    case (int)eWish.DONTCARE:
                    default:
                        labelWish.Content = "";
                        break;
                }
            }
            
        }
    }
}
