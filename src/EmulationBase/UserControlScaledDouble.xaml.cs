/*
 * Stores a raw double and shows it multiplied by Scale, rounded to a whole number.
 */
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace EmulationBase
{
    /// <summary>
    /// Interaction logic for UserControlScaledDouble.xaml
    /// </summary>
    public partial class UserControlScaledDouble : UserControl
    {
        double AssignedValue;

        /// <summary>
        /// Set Scale before NumValue, because changing Scale alone does not redraw the label.
        /// </summary>
        public double Scale { get; set; }
        public double NumValue
        {
            get { return AssignedValue; }
            set
            {
                AssignedValue = value;
                // Casting to int truncates toward zero, so ±0.5 rounds halves away from zero: 1.25
                // with Scale 10 gives 13, and -1.25 gives -13.
                if(AssignedValue >= 0) { DisplayValue.Content = ((int)(AssignedValue * Scale + 0.5)).ToString(); }// rounding (if x>=0: +0.5; if x<0: -0.5)
                else { DisplayValue.Content = ((int)(AssignedValue * Scale - 0.5)).ToString(); }
            }
        }

        public UserControlScaledDouble() { InitializeComponent(); }
    }
}
