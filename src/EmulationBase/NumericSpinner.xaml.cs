/*
 * A WPF user control holds an integer shown in a text box. The value changes through up and down
 * buttons, or by typing and pressing Return, and is clamped to optional bounds. Every write to the
 * stored value goes through the NumValue setter, which clamps it with ValidateValue, refreshes the
 * text and resets the background to white. Any edit to the text turns the box gray until Return or
 * Escape sets a value again. Two handlers pass the stored value and the control's Name to Nodes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace EmulationBase
{
    /// <summary>
    /// Interaction logic for NumericSpinner.xaml
    /// </summary>
    public partial class NumericSpinner : UserControl
    {
        // Member variables 
        private static Brush mWhiteBrush = new SolidColorBrush(Colors.White);
        private static Brush mGrayBrush = new SolidColorBrush(Colors.LightGray);

        /// <summary>
        /// Starts at 0 and is not clamped at construction, so it can lie outside the bounds until
        /// NumValue is first set.
        /// </summary>
        private int mValue;
        private int mMin = 0;
        private int mMax = 0;

        /// <summary>
        /// The bounds apply only while the matching flag is true; setting Minimum or Maximum alone
        /// has no effect.
        /// </summary>
        private bool mHasMin;
        private bool mHasMax;
        private bool mNoChange = false;

        private bool mScale1000 = false;
        /// <summary>
        /// Constructor
        /// </summary>
        public NumericSpinner()
        {

            InitializeComponent();
            
            //Set initial value
            this.txtNum.Text = mValue.ToString();
        }

        /// <summary>
        /// NumValue
        /// </summary>
        public Int32 NumValue
        {
            get
            {
                return mValue;
            }
            set
            {
                // For example, with hasMinimum true and Minimum 1, assigning 0 stores 1 and shows
                // "1".
                mValue = ValidateValue(value);
                txtNum.Text = mValue.ToString();
                // Must follow the text assignment, because that assignment raises TextChanged,
                // which paints the box gray.
                txtNum.Background = mWhiteBrush;
            }
        }

        /// <summary>
        /// Minimum
        /// </summary>
        public Int32 Minimum
        {
            get
            {
                return mMin;
            }
            set
            {
                // Changing a bound does not re-clamp the current value; it only affects later
                // writes.
                mMin = value;
            }
        }

        /// <summary>
        /// Maximum
        /// </summary>
        public Int32 Maximum
        {
            get
            {
                return mMax;
            }
            set
            {
                mMax = value;
            }
        }

        /// <summary>
        /// HasMinimum
        /// </summary>
        public Boolean hasMinimum
        {
            get
            {
                return mHasMin;
            }
            set
            {
                mHasMin = value;
            }
        }

        /// <summary>
        /// HasMaximum
        /// </summary>
        public Boolean hasMaximum
        {
            get
            {
                return mHasMax;
            }
            set
            {
                mHasMax = value;
            }
        }

        public Boolean NoChange
        {
            get
            {
                return mNoChange;
            }
            set
            {
                mNoChange = value;
            }
        }

        public Boolean Scale1000
        {
            get
            {
                return mScale1000;
            }
            set
            {
                mScale1000 = value;
            }
        }
        /// <summary>
        /// ValidateValue
        /// </summary>
        private int ValidateValue(int v)
        {
            // The minimum is checked first, so with Minimum 10, Maximum 5 and both flags set, v =
            // 3 returns 10.
            if (hasMinimum & v < Minimum)
            {
                return Minimum;
            }

            if (hasMaximum & v > Maximum)
            {
                return Maximum;
            }

            return v;
        }

        /// <summary>
        /// cmdUp Click Event - Increment, then validate against Min/Max
        /// </summary>
        private void cmdUp_Click(object sender, RoutedEventArgs e)
        {
            // At Maximum with hasMaximum set, the click leaves the value unchanged. The setter
            // clamps again.
            NumValue = ValidateValue(NumValue + 1);
        }


        /// <summary>
        /// cmdDown Click Event - Decrement, then validate against Min/Max
        /// </summary>
        private void cmdDown_Click(object sender, RoutedEventArgs e)
        {
            NumValue = ValidateValue(NumValue - 1);
        }


        /// <summary>
        /// txtNum TextChanged Event - Gray background marks a value not yet confirmed
        /// </summary>
        private void txtNum_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged can fire while InitializeComponent is still building the control, before
            // the field is assigned.
            if (txtNum != null)
            {
                this.txtNum.Background = mGrayBrush;
            }
        }

        /// <summary>
        /// txtNum Loaded Event - Hides the buttons and disables text box editing if mNoChange = True
        /// </summary>
        private void txtNum_Loaded(object sender, RoutedEventArgs e)
        {
            // This is read only when the box loads, so setting NoChange afterwards does not hide
            // the buttons.
            if  (mNoChange == true)
            {
                this.cmdUp.Visibility = Visibility.Hidden;
                this.cmdDown.Visibility = Visibility.Hidden;
                this.txtNum.IsReadOnly = true;
            }
        }


        /// <summary>
        /// txtNum Key Down Event
        /// </summary>
        private void txtNum_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys pressed with any modifier are ignored, and nothing is handled while NoChange is
            // set.
            if (!(mNoChange) && ((int)Keyboard.Modifiers == 0))
            {
                switch (e.Key)
                {
                    case Key.Return:
                        int i = 0;
                        // Text that does not parse, such as "abc", falls back to Minimum. This
                        // happens even when hasMinimum is false, which gives 0 by default.
                        if (int.TryParse(this.txtNum.Text, out i))
                        {
                            NumValue = ValidateValue(i);
                        }
                        else
                        {
                            NumValue = Minimum;
                        }
                        break;

                    case Key.Escape:
                        // Reassigning the stored value rewrites the text and clears the gray,
                        // which discards whatever was typed.
                        NumValue = mValue;
                        break;
                }
            }
        }


        private void GShowAllNodes(object sender, RoutedEventArgs e)
        {
            // Sends the last confirmed value, not any unconfirmed text in the box.
            Nodes.WriteToMultiple(this, this.Name, mValue);
        }

        private void GShowNodesOnLine(object sender, RoutedEventArgs e)
        {
            Nodes.WriteToMultipleWithSameGensetID(this, this.Name, mValue);
        }

    }
}
